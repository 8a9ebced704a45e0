/*
 * Shows an area title on a camera-attached text mesh, fading in over about one second, holding two
 * seconds at full opacity, then fading out; unless excused, it is destroyed in Start.
 */
using UnityEngine;

public class peacefulAreaTitle : MonoBehaviour
{
	float holdTime = 2;

	 float a;

	TextMesh tm;
	Color c;

	public bool excused;
	
	// Use this for initialization

	void Awake ()
	{
	}

	void Start ()
	{
		if (!excused) {
			Destroy (gameObject);
			return;
		}
		tm = GetComponent<TextMesh> ();
		c = tm.color;
		tm.color = new Color (c.r, c.g, c.b, a);
		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3 (0, 92, 1);
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if (holdTime > 0) {
			a += Time.deltaTime;
			if (a > 1) {
				a = 1;
				holdTime -= Time.deltaTime;
			}
		} else {
			a -= Time.deltaTime;
			if (a < 0)
				a = 0;
		}
		tm.color = new Color (c.r, c.g, c.b, a);
	}

	void OnPreRender(){
	}
}
