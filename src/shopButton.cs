/*
 * World-map button that becomes visible only when no loading, cutscene, menu or shop is up and the
 * avatar stands on a map location whose shop is available. Hovering shows the highlight frame and
 * sets the static overlapping flag, and a click opens the shop for that location's state ID.
 * LateUpdate eases the sprite alpha toward its target.
 */
using UnityEngine;

public class shopButton : MonoBehaviour {
	SpriteRenderer sr;
	Sprite[] frames;
	
	float a;

	Collider2D col;

	public static bool overlapping;
	// Use this for initialization
	void Start () {
		sr = GetComponent<SpriteRenderer>();
		// The goButton sheet supplies frame 0 for normal and frame 1 for hover.
		frames = Resources.LoadAll<Sprite>("goButton");
		col = GetComponent<Collider2D>();
		sr.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Reset every frame, so it is true only on frames where the button is hovered.
		overlapping = false;
		if(loadingScreen.isLoading || fgm.cutscene || systemMenu.active || shop.active || partyMenu.enabled || TotemMenu.active) {
			a = 0f;
			return;
		}
		worldMapNode n = worldMapAvatar.inst.host;
		if( n is mapLocation == false || n == null) {
			a = 0f;
			return;
		}
		if(shop.active)
		{
			a = 0;
			return;
		}
		if(shopLocation.ShopAt(n) == null || !shopLocation.ShopAt(n).Available()){
			a = 0f;
			return;
		}
		a = 1f;
		Vector2 mp = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		if(col.OverlapPoint (mp) && partyMenu.enabled == false) {
			sr.sprite = frames[1];
			overlapping = true;
			if(FInput.GetMouseButtonDown(0)) {
				shop.active = true;
                shop.shopState state = shopLocation.ShopAt(n);

                // Passing the ID lets the shop load the save's copy of this state before the scene
                // default.
                shop.GetShopStateAndRefresh(state.ID);
				soundPlayer.PlayFromResources("sounds/equipAccessory",1f,1f);
			}
		}
		else {
			sr.sprite = frames[0];
		}
	}

	void LateUpdate() {
		float oa = sr.color.a;
		// Alpha moves toward the target at 5 per second, so showing or hiding takes about 0.2 s.
		float na = tools.FloatMoveTo(oa,a,Time.deltaTime*5);
		tools.SetAlpha(sr,na);
	}
}
