/*
 * Awake copies the inspector-set shadow and bright colours to statics, so other code can read them
 * without a reference; with several instances, the last to wake wins.
 */
using UnityEngine;

public class locationInfo : MonoBehaviour {

	[SerializeField]
	public Color shadowColorLocal;
	public static Color shadowColor;
	[SerializeField]
	public Color brightColorLocal;
	public static Color brightColor;
	public Color bgColor;
	// Use this for initialization
	void Awake () {
		shadowColor = shadowColorLocal;
		brightColor = brightColorLocal;
	}
	

}
