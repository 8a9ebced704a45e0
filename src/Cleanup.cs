/*
 * Resets the game's global state. CleanFGM destroys the fgm object, clears the static instances
 * and flags of the other menus, and calls EndMenus. Do then creates a fresh fgm from the "fgm"
 * resource. While this component lives, Start and Update recreate fgm if it is missing and keep it
 * active.
 */
using UnityEngine;

public class Cleanup : MonoBehaviour {
	void Awake(){
		Cleanup.Do();
	}

	public static void Do(){
		// CleanFGM must run first because it sets fgm.inst to null, which lets the check below
		// create the new instance.
		CleanFGM();
		if(fgm.inst == null){
			fgm.inst = tools.CreateFromResources("fgm").GetComponent<fgm>();
			fgm.inst.gameObject.SetActive(true);
		}
		EndMenus();
	}

	void Start(){
		if(fgm.inst == null){
			fgm.inst = tools.CreateFromResources("fgm").GetComponent<fgm>();
			fgm.inst.gameObject.SetActive(true);
		}
		fgm.inst.gameObject.SetActive(true);
	}

	void Update(){
		if(fgm.inst == null){
			fgm.inst = tools.CreateFromResources("fgm").GetComponent<fgm>();
			fgm.inst.gameObject.SetActive(true);
		}
		fgm.inst.gameObject.SetActive(true);
	}

	public static void CleanFGM(){
		if(fgm.inst != null){
			GameObject.Destroy(fgm.inst.gameObject);
			fgm.inst = null;
		}
		fgm.inst = null;
		
		partyMenu.inst = null;
		TotemMenu.inst = null;
		systemMenu.inst = null;
		abilityPrefabs.inst = null;
		spriteRef.inst = null;
		
		loadingScreen.isLoading = false;
		soundPlayer.inst = null;
		dialogueScreen.inst = null;
		OptionsMenu.inst = null;
		player.inst = null;
		preparationsMenu.preparing = false;

		EndMenus();
	}

	/// <summary>
	/// Only clears flags; it destroys nothing, so Do can call it again after CleanFGM already has.
	/// </summary>
	public static void EndMenus(){
		dialogueScreen.doingCutscene = false;
		partyMenu.enabled = false;
		TotemMenu.active = false;
		systemMenu.active = false;
		OptionsMenu.active = false;
		FeedbackMenu.active = false;
		fgm.cutscene = false;
		NewPostBattleScreen.active = false;
	}
}
