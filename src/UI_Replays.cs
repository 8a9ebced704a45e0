/*
 * Lists replayable turns as buttons and passes a clicked turn to
 * NetGamesClient.DO_REPLAY_FOR_TURN. Clicking this object's own button toggles the list, which is
 * forced off when the object is inactive or no NetGamesClient instance exists. Each frame it
 * gathers the distinct turns of match states whose st_type is "orders" and sorts them. While
 * shown, it rebuilds one button per turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Replays : MonoBehaviour {
	private bool ACTIVE;
	public static UI_Replays inst;
	private menuButton mb;
	public ButtonSet buttons;

	public menuButton autoplay;

	/// <summary>
	/// False when no instance exists; otherwise follows the autoplay toggle.
	/// </summary>
	public static bool AutoPlay()
	{
		return inst != null && inst.autoplay.ToggledOn();
	}

	void Awake()
	{
		mb = GetComponent<menuButton>();
		inst = this;
	}

	void Update () {
		if(isActiveAndEnabled)
		{
			if(mb.ClickOff())
				ACTIVE = !ACTIVE;
		}
		else
			ACTIVE = false;

		if(NetGamesClient.inst == null)
			ACTIVE = false;

		buttons.gameObject.SetActive(ACTIVE);
		autoplay.SetActive(ACTIVE);

		List<int> turnlist = new List<int>();

		// Refresh list
		List<Net_GameState_Container> match_states = NetGamesClient.GET_MATCH_STATES();

		for(int i = 0; i < match_states.Count; i ++)
		{
			int turn = match_states[i].turn;

			if(!match_states[i].st_type.Equals("orders"))
				continue;
			if(!turnlist.Contains(turn))
				turnlist.Add(turn);
		}
		turnlist.Sort();

		if(ACTIVE)
		{
			int new_size = turnlist.Count;
			int old_size = buttons.numButtons;
			buttons.numButtons = new_size;
			buttons.Refresh();
			
			for(int i = 0; i < turnlist.Count; i ++)
			{
				// Labels are one-based, so a stored turn 0 shows as 1.
				buttons.AllButtons()[i].config_texts[0].text = "" + (turnlist[i] + 1);
				((menuMouseOver)(object)buttons.AllButtons()[i].config_others[0]).defaultText = "View replay for turn " + (turnlist[i] + 1);
			}
			
			if(buttons.CurrentClickOff() >= 0)
			{
				int btnclicked = buttons.CurrentClickOff();
				// The button index maps back through the sorted list; with turns {0, 2, 5}, a
				// click on the second button requests turn 2.
				NetGamesClient.DO_REPLAY_FOR_TURN = turnlist[btnclicked];

				Debug.Log("Demanding replay for turn " + (turnlist[btnclicked]));
			}
		}
	}
}
