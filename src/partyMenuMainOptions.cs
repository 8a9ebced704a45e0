/*
 * Runs a row of sprite buttons by hand. Each frame a button shows the highlight sprite while the
 * party menu's mouse position is over its collider, and a left click there triggers its action.
 * Buttons 0, 1 and 3 save, open the save screen and go to the title; button 2 only plays the
 * feedback.
 */
using UnityEngine;

public class partyMenuMainOptions : MonoBehaviour {

	public SpriteRenderer[] buttons;
	public TextMesh gameTime;

	Collider2D[] cols;

	public Sprite reg;
	public Sprite hl;

	void Start(){
		// cols[i] is the collider on buttons[i], so every button needs one.
		cols = new Collider2D[buttons.Length];
		for(int i = 0; i < buttons.Length; i++){
			cols[i] = buttons[i].GetComponent<Collider2D>();
		}
	}

	void Update(){
		for(int i = 0; i < buttons.Length; i++){
			if(cols[i].OverlapPoint(partyMenu.inst.GetMousePos())){
				buttons[i].sprite = hl;
				if(FInput.GetMouseButtonDown(0)){
					PressButton(i);
				}
			}else{
				buttons[i].sprite = reg;
			}
		}
	}

	void PressButton(int i){

		// Sound and flicker feedback run before the action, so even index 2 gets them.
		if(i < buttons.Length){
			soundPlayer.PlayFromResources("sounds/tutSucceed", 1, 1);
			StartCoroutine(tools.FlickerSprite(buttons[i], false));
		}

		switch (i) {
		case 0:
			fgm.SaveCurrent ();
			break;
		case 1:
			loadingScreen.LoadLevel(-1, "saveScreen", 0, true, false);
			break;
		case 2:
			break;
		case 3:
			//fade, then load into title
			loadingScreen.LoadLevel(-1, "newTitle", 0, true, false);
			break;
		}
	}
}
