/*
 * Mirrors the parent SpriteRenderer's enabled state and sprite in each Update, optionally copying
 * its alpha times alphaScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class matchParentSprite : MonoBehaviour {
	
	SpriteRenderer parent,sr;
	public bool matchAlpha;
	public float alphaScale=1;
	// Use this for initialization
	
	void Awake(){
		parent = transform.parent.GetComponent<SpriteRenderer> ();
		sr=GetComponent<SpriteRenderer> ();
		
	}
	// Update is called once per frame
	void Update () {
		sr.enabled = parent.enabled;
		// Sprite and alpha stay frozen while the parent is hidden.
		if (!parent.enabled)
			return;
		sr.sprite=parent.sprite;
		if (matchAlpha) {
			Color c=sr.color;
			c.a=parent.color.a*alphaScale;
			sr.color=c;
		}
	}
}
