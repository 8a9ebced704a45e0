/*
 * In the editor, snaps local x and y to multiples of res whenever the object moves. In play mode
 * it snaps once in Start and then removes itself.
 */
using UnityEngine;
[ExecuteInEditMode]
public class snapToRes : MonoBehaviour {
	void Start () {
		// With res 16, an x of 23 gives 23/16 = 1.44, which rounds to 1, so x becomes 16.
		transform.localPosition = new Vector3 (Mathf.RoundToInt (transform.localPosition.x/res)*res, Mathf.RoundToInt (transform.localPosition.y/res)*res, transform.localPosition.z);
	}
	private Vector2 prevpos;
	public int res=16;
	void Update () {
		if(!Application.isPlaying){
		if((Vector2)transform.localPosition!=prevpos){
		transform.localPosition = new Vector3 (Mathf.RoundToInt (transform.localPosition.x/res)*res, Mathf.RoundToInt (transform.localPosition.y/res)*res, transform.localPosition.z);
		prevpos=transform.localPosition;
	}}
	if(Application.isPlaying){
		Destroy(this);
	}}
}
