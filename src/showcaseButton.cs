/*
 * Menu button that shows the hl sprite while the mouse is over its collider and reg otherwise. A
 * left click flickers it, plays two sounds and loads levelToLoad through the loading screen.
 */
using UnityEngine;

public class showcaseButton : MonoBehaviour {
	public Sprite reg;
	public Sprite hl;

	public string levelToLoad;

	Collider2D col;
	SpriteRenderer sr;
	// Use this for initialization
	void Start () {
		sr = GetComponent<SpriteRenderer>();
		col = GetComponent<Collider2D>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 mp = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		if( col.OverlapPoint(mp)) {
			sr.sprite = hl;
			if(FInput.GetMouseButtonDown(0))
			{
				StartCoroutine(tools.FlickerSprite(sr,false));
                soundPlayer.PlayFromResources("opendoor", 1f, 1f);
				soundPlayer.PlayFromResources("loadsave",1f,1f);
                loadingScreen.LoadLevel(-1, levelToLoad, 0, true, false);
			}
		}
		else
			sr.sprite = reg;
	}
}
