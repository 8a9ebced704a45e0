/*
 * Hides itself when the parent label's text names no known gamemode; otherwise, when clicked, it
 * shows that gamemode's join tips as a tooltip.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailsButton_Gamemode : MonoBehaviour {

	menuButton mb;
	Text parentTxt;
	NetGamemodeManager.Gamemode gm;

	void Awake(){
		mb = GetComponent<menuButton>();
		parentTxt = transform.parent.GetComponent<Text>();
	}

	void Start(){
		gm = NetGamemodeManager.GetGamemode(parentTxt.text);

		// Deactivating here means Update never runs with a null gm, so gm.tips_on_join below is
		// only reached when a gamemode was found.
		if (gm == null){
			this.gameObject.SetActive(false);
		}
	}

	void Update(){
		if (mb.ClickOff()){
			Tooltip.SetImportant(gm.tips_on_join, true, true);
		}
	}

}
