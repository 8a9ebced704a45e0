/*
 * Drives the system panel of the party menu. It shows play time and the last location, saves from
 * the first button, and asks for a second click before loading or going to the title. While a save
 * runs, the saving flag stops Update from overwriting the saved message and from starting another
 * save.
 */
using UnityEngine;
using System.Collections;

public class partySystemMenu : MonoBehaviour {

	public TextMesh location;
	public TextMesh time;

	public menuButton[] buttons;

	partyMenu pm;

	bool saving = false;
	bool loadReady = false;
	bool titleReady = false;

	void Awake(){
		// A partyMenu is needed on the parent object, and its camera is given to every button.
		pm = transform.parent.GetComponent<partyMenu>();

		for(int i = 0; i < buttons.Length; i++){
			buttons[i].overrideCam = pm.cam;
		}
	}

	void Update(){

		LoaderButtonUpdate();

		if(!saving){
			//Time
			time.text = fgm.timeHr + ":" + fgm.timeMin + ":" + fgm.timeSec;
			//Location
			location.GetComponent<readOut>().SetText(fgm.CurrentSave().lastLocName, 1f, false);
		}

		//Save process
		if(!saving && buttons[0].ClickOff()){
			StartCoroutine(Save());
		}

	}

	/// <summary>
	/// Shows the saved message for 2 seconds, restores the location and time, then waits another
	/// 0.35 seconds before a new save can start.
	/// </summary>
	public IEnumerator Save(){
		saving = true;
		fgm.SaveCurrent();
		soundPlayer.PlayFromResources("sounds/equipKey", 1, 1);
		soundPlayer.PlayFromResources("sounds/save1", 1, 1);
		location.text = string.Empty;
		time.text = string.Empty;
		location.GetComponent<readOut>().SetText("Game saved.", 1f, false);
		time.GetComponent<readOut>().SetText("The game has been saved successfully.", 1f, false);
		yield return new WaitForSeconds(2);
		location.GetComponent<readOut>().SetText(fgm.CurrentSave().lastLocName, 1f, false);
		time.GetComponent<readOut>().SetText(fgm.timeHr + ":" + fgm.timeMin + ":" + fgm.timeSec, 1f, false);
		yield return new WaitForSeconds(0.35f);
		saving = false;

	}

	void LoaderButtonUpdate(){

		// Two-step confirm: a first click sets the ready flag and the label reads SURE?. Moving
		// the pointer off the button clears the flag, and a second click on it loads the save
		// screen.
		if(loadReady){
			buttons[1].texts[0].text = "SURE?";
			if(!buttons[1].MouseOver()){
				loadReady = false;
			}else{
				if(buttons[1].ClickOff()){
					loadingScreen.LoadLevel(-1, "saveScreen", 0, true, false);
				}
			}
		}else{
			buttons[1].texts[0].text = "LOAD";
			if(buttons[1].ClickOff()){
				loadReady = true;
			}
		}

		// Button 2 uses the same confirm pattern and loads the title scene.
		if(titleReady){
			buttons[2].texts[0].text = "SURE?";
			if(!buttons[2].MouseOver()){
				titleReady = false;
			}else{
				if(buttons[2].ClickOff()){
					loadingScreen.LoadLevel(-1, "newTitle", 0, true, false);
				}
			}
		}else{
			buttons[2].texts[0].text = "TITLE";
			if(buttons[2].ClickOff()){
				titleReady = true;
			}
		}
			


	}

}
