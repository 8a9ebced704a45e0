/*
 * Copies the source TextMesh's text in each LateUpdate, optionally case-converted, and optionally
 * its alpha scaled by this text's starting alpha. The source is overrideParent or the parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class matchParentText : MonoBehaviour {
	public bool matchParentAlpha,toLower,toUpper;
	Color c;
	TextMesh tm,ptm;
	public Transform overrideParent;
	float aScale=1;

	void Start(){
		if (matchParentAlpha) {
			c = GetComponent<TextMesh> ().color;
			// The starting alpha becomes the multiplier: 0.5 here and a parent alpha of 0.8 give
			// 0.4.
			aScale=c.a;
		}
		tm = GetComponent<TextMesh> ();
		if (overrideParent != null)
			ptm = overrideParent.GetComponent<TextMesh> ();
		else
			ptm = transform.parent.GetComponent<TextMesh> ();
	}
	// Update is called once per frame
	void LateUpdate () {
		if (ptm == null)
			return;
		c = tm.color;
		string s = ptm.text;
		if (toUpper)
			s = s.ToUpper ();
		if (toLower)
			s = s.ToLower ();
		if (tm.text != s)
			tm.text = s;
		if (matchParentAlpha) {
			if(tm.color.a!=ptm.color.a)
				tm.color= new Color(c.r,c.g,c.b,ptm.color.a*aScale);
		}

		if (toUpper)
			tm.text = tm.text.ToUpper ();
		else if (toLower)
			tm.text = tm.text.ToLower ();
	}
}
