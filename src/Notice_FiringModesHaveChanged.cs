/*
 * Shows a one-time notice on the title menu about changed attack aiming. Start waits until
 * TitleMenu.inst exists and its current value is above 0. It skips everything if the preference is
 * already set, and sets it before prompting. Choice 0 ("Yes") leads to the explanation tips and
 * then to an offer to replay the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Notice_FiringModesHaveChanged : MonoBehaviour
{
	
	private int numSaves;

	void Awake()
	{
		// The save count is read in Awake; with no saves, one extra frame passes before the first
		// prompt.
		numSaves = gameSaveLoader.AllSaves(false, "").Length;
	}

	IEnumerator Start()
	{
		while (TitleMenu.inst == null || TitleMenu.inst.current <= 0)
		{
			yield return 1;
		}
		if (fgm.GetPref("DidNotice_FiringModesHaveChanged"))
		{
			yield break;
		}
		yield return new WaitForSeconds(0.6f);
		// The preference is stored before any prompt, so declining or leaving still marks the
		// notice as seen.
		fgm.SetPref("DidNotice_FiringModesHaveChanged", true);
		if (numSaves == 0)
		{
			yield return 1;
		}
		Tooltip_Choice.inst.Do("Attack aiming has changed. Want  to know more?", "Yes", "No", false);
		while (Tooltip.Active())
		{
			yield return 1;
		}
		if (Tooltip_Choice.CHOICE_MADE != 0)
		{
			yield break;
		}
		List<Tip> tips = new List<Tip>();
		tips.Add(new Tip("Firing Modes", "Basic attacks like CHARGE, SHOOT, and LUNGE now only have 2 firing modes.\nMANUAL and AUTO."));
		tips.Add(new Tip("Firing Modes", "AUTO now acts as an 'overwatch' over a cone-shaped area. After setting an AUTO attack, units can continue to move."));
		tips.Add(new Tip("Firing Modes", "As with the old AUTO mode, the unit will not attack until it sees an enemy within this area."));
		Tooltip.SetImportant(tips, false, true);
		while (Tooltip.Active())
		{
			yield return 1;
		}
		yield return 1;
		Tooltip_Choice.inst.Do("Would you like to play the tutorial again?", "Yes", "No", false);
		while (Tooltip.Active())
		{
			yield return 1;
		}
		if (Tooltip_Choice.CHOICE_MADE == 0)
		{
			// The object must survive the scene load, because after loading it attaches a
			// nextLevelOverride that sends the tutorial on to "newTitle".
			DontDestroyOnLoad(gameObject);
			loadingScreen.LoadLevel(-1, "forestEdge", 0, true, false);
			while (loadingScreen.isLoading)
			{
				yield return 1;
			}
			gameObject.AddComponent<nextLevelOverride>();
			GetComponent<nextLevelOverride>().nextLevelString = "newTitle";
		}
	}
}
