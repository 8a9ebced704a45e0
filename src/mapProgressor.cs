/*
 * On the first Awake after a win, applies each victoryEnact whose victoryAt equals the location
 * just visited. These update the save's call strings and conditions, and the save is written if
 * one was queued. Update also has key combos: Win+Confirm unlocks every location, and Win+Alt
 * fakes a win at the avatar's node and reloads abbolMap.
 */
using UnityEngine;



public class mapProgressor : MonoBehaviour {

	[System.Serializable]
	public class victoryEnact {
		public string victoryAt = string.Empty;
		public string setVictoryTo = string.Empty;
		public string unlockLevel = string.Empty;

		public saveCondition[] setConditions;
		public saveCondition requiredCondition;

		public string nonDefaultCallString = string.Empty;
		public void Enact () {
			// An entry whose unlockLevel has fewer than two characters changes nothing, not even
			// the beaten location.
			if (unlockLevel.Length <= 1) {
				return;
			}
			string setString = setVictoryTo;
			// A blank result becomes "noVisit", which keeps the beaten location visible but
			// without a level flag in mapLocation.SetToSave.
			if (setString.Length <= 1) {
				setString = "noVisit";
			}
			gameSave.SetLevelCallString (victoryAt, setString);
			if (nonDefaultCallString.Length > 1) {
				gameSave.SetLevelCallString (unlockLevel, nonDefaultCallString);
			} else {
				// The default comes from the live location, which GetLocation finds only while
				// that location is active.
				mapLocation ml = mapLocation.GetLocation (unlockLevel);
				if (ml == null){
					Debug.LogError ("Can't find specified map location " + unlockLevel);
					return;
				}
				gameSave.SetLevelCallString (unlockLevel, ml.GetDefaultCallString ());
			}
			// This gate affects only the condition writes below; the call-string changes above
			// have already been applied.
			if (requiredCondition.key.Length < 1 || requiredCondition.IsTrue ()){

			} else {
				return;
			}
			for (int i = 0; i < setConditions.Length; i ++) {
				setConditions [i].Set ();
			}
		}
	}

	public victoryEnact[] allEnactments;



	void Awake () {
		// The flag is cleared at once, so a later reload of the map does not replay the
		// enactments.
		if (fgm.inst.justWon) {
			fgm.inst.justWon = false;
		} else {
			return;
		}
		for (int i = 0; i < allEnactments.Length; i ++) {
			if (allEnactments [i].victoryAt == fgm.currentlyVisiting) {
				allEnactments [i].Enact ();
			}
		}
		if (fgm.inst.SAVE_QUEUED) {
			fgm.SaveCurrent ();
			fgm.inst.SAVE_QUEUED = false;
		}
	}
	bool b = false;
	void Update () {

		if (FInput.GetButton ("Win") && FInput.GetButtonDown ("Confirm")) {
			mapLocation.UnlockEverything ();
		}
		if (FInput.GetButton ("Win") && FInput.GetButtonDown ("Alt")) {
			fgm.inst.justWon = true;
			fgm.currentlyVisiting =  worldMapAvatar.inst.host.name;

			loadingScreen.LoadLevel (-1, "abbolMap", 0, false, true);
			loadingScreen.inst.superFast = true;
			b = true;
		}
	}


}
