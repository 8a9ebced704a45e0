/*
 * Drives a party-editing screen: units_in_team holds the party being edited, and teamConfigs
 * stores one Net_Team_Config per party slot. Switching slots writes the current list back before
 * the next one is loaded. Each frame, Update runs party-button handling, selection tracking and
 * the unit preview, then the reorder and delete buttons for the selected unit. RefreshAll follows
 * every change to the list: it drops banned or zero-vitality units, clamps the selection, rebuilds
 * the party buttons and sends the summed cost to TeamDrafter_MoneyDisplay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamDrafter : MonoBehaviour
{
	public static bool ENABLE_EQUIPABLES { get { return true; } }

	public menuButton main_unit_display_holder;
	/// <summary>
	/// Rest position of the unit display, captured in Awake; mudh_hide is 24 units to its right.
	/// WhoIsSelectedUpdate snaps the display's home to mudh_hide when the selection changes, and
	/// Update lerps it back, so the preview slides in.
	/// </summary>
	Vector3 mudh_home;
	Vector3 mudh_hide;
	public manDrawer main_man_display;
	public manDrawer main_man_shadow;
	public PeaceMobDrawer main_mob_display;
	public PeaceMobDrawer main_mob_shadow;
	/// <summary>
	/// Unit currently previewed. It is compared with SelectedMan each frame to detect a selection
	/// change, and SetTeam resets it to null when a party is loaded.
	/// </summary>
	man showing_unit;

	public menuButton helpbtn;

	public List<man> units_in_team = new List<man> { };
	public GameObject unit_display_holder;
	public GameObject man_selector;
	public menuButton shiftLeftBtn;
	public menuButton shiftRightBtn;
	public menuButton delBtn;
	/// <summary>
	/// -1 means nothing is selected; otherwise this is an index into units_in_team.
	/// prev_selected_unit_index keeps last frame's value so Update can detect a change.
	/// </summary>
	int selected_unit_index = -1;
	int prev_selected_unit_index = -1;

	public ButtonSet team_presets;
	public ButtonSet unit_presets;
	public ButtonSet current_party_buttons;
	public menuButton addPartyMemberButton;
	/// <summary>
	/// SetTeam appends empty configs until the requested slot exists. SetTeamConfigs stores the
	/// list it is given rather than a copy, so later writes go into that same list.
	/// </summary>
	List<Net_Team_Config> teamConfigs = new List<Net_Team_Config>();

	public GameObject team_selector;

	public List<Color> team_preset_colors = new List<Color>();

	public static Net_Match_Info joining_match;

	/// <summary>
	/// Slot index whose units are currently loaded into units_in_team.
	/// </summary>
	public int inspecting_team;
	public static bool SAVE_CURRENT_TO_ASSETS;
	public static bool SHOW_TUTORIAL;

	public man SelectedMan()
	{
		// Requires the index to be below units_in_team.Count; RefreshAll and the delete handler
		// keep it clamped.
		if (selected_unit_index < 0) return null;
		return units_in_team[selected_unit_index];
	}

	public void UpdateSelectedMan(man m)
	{
		// Needs a current selection; at -1 the list indexer throws.
		units_in_team[selected_unit_index] = m;
	}

	public void SetTeamConfigs(List<Net_Team_Config> list)
	{
		teamConfigs = list;
	}

	public static TeamDrafter inst;
	/// <summary>
	/// Gives both preset sets ten buttons, labels each with its index and tints the party buttons
	/// by cycling team_preset_colors; with 4 colors, slot 5 takes color 1.
	/// </summary>
	void Awake()
	{
		inst = this;
		mudh_home = main_unit_display_holder.transform.localPosition;
		mudh_hide = mudh_home + new Vector3(24f, 0f, 0f);
		team_presets.numButtons = 10;
		unit_presets.numButtons = 10;
		team_presets.Refresh();
		unit_presets.Refresh();

		for (int i = 0; i < 10; i++)
		{
			team_presets.AllButtons()[i].transform.Find("Num").GetComponent<TextMesh>().text = i.ToString();
			team_presets.AllButtons()[i].transform.Find("Accent").GetComponent<SpriteRenderer>().color = team_preset_colors[i % team_preset_colors.Count];

			unit_presets.AllButtons()[i].transform.Find("Num").GetComponent<TextMesh>().text = i.ToString();
		}
	}

	void Update()
	{
		CurrentPartyButtonsUpdate();

		WhoIsSelectedUpdate();

		UnitDisplayUpdate();

		// SetTeam zeroes the team selector's scale; this grows it back to full size over the
		// following frames.
		team_selector.transform.localScale = Vector3.Lerp(team_selector.transform.localScale, Vector3.one, Time.deltaTime * 16f);

		// The unit display is hidden whenever the example-team picker is showing.
		unit_display_holder.SetActive(!load_example_holder.activeSelf);
		//Shift the unit display holder home position around if need be
		main_unit_display_holder.SetHome(Vector3.Lerp(main_unit_display_holder.GetHome(), mudh_home, Time.deltaTime * 32f));

		// SHOW HELP
		if (helpbtn.ClickOff())
		{
			SHOW_TUTORIAL = true;
		}
		// The flag is cleared before the tips are built, so they are queued once per request.
		// Because the flag is public, setting it elsewhere also shows them on the next frame.
		if (SHOW_TUTORIAL)
		{
			SHOW_TUTORIAL = false;

			List<Tip> tips = new List<Tip> { };
			tips.Add(new Tip("Party Drafter", "This is the PARTY DRAFTER.\nUse this menu to design a team to use for battles."));
			tips.Add(new Tip("Party List", "Along the bottom left is the PARTY LIST.\nYou can have up to 10 parties.", team_presets.initialButton));
			tips.Add(new Tip("Unit List", "Above the party list is the UNIT LIST.\nYou can have up to 16 units per party.", addPartyMemberButton));
			tips.Add(new Tip("Class and Level", "Configure your unit by leveling and promoting them here.\nClick UNDO (at the top) to de-level and demote units.", TeamDrafter_UnitInfo.inst.levelUpButton));
			tips.Add(new Tip("Points Spent", "Online matches have a point limit you must adhere to (usually 300) and a unit limit (usually 8).\nWatch how many points you spend/units you create.", TeamDrafter_MoneyDisplay.inst.GetComponent<menuButton>()));

			Tooltip.SetImportant(tips);
		}

		// With no selection, the selector shrinks away and the reorder and delete buttons are
		// hidden.
		if (selected_unit_index < 0)
		{
			man_selector.transform.localScale = Vector3.Lerp(man_selector.transform.localScale, Vector3.zero, Time.deltaTime * 38f);
			shiftLeftBtn.SetActive(false);
			shiftRightBtn.SetActive(false);
			delBtn.SetActive(false);
		}
		else
		{
			// A new selection restarts the selector at zero scale so it grows in at the new slot.
			if (selected_unit_index != prev_selected_unit_index)
			{
				man_selector.transform.localScale = Vector3.zero;
			}

			// Shift-left swaps the unit with its left neighbour and moves the selection with it,
			// so selecting index 3 and clicking leaves the same unit selected at index 2.
			if (selected_unit_index > 0)
			{
				shiftLeftBtn.SetActive(true);
				if (shiftLeftBtn.ClickOff())
				{
					//SWAP
					man swp = units_in_team[selected_unit_index - 1];
					units_in_team[selected_unit_index - 1] = units_in_team[selected_unit_index];
					units_in_team[selected_unit_index] = swp;
					selected_unit_index--;
					RefreshAll();
				}
			}
			else
			{
				shiftLeftBtn.SetActive(false);
			}

			// Shift-right is offered only when a unit exists to the right.
			if (selected_unit_index < (units_in_team.Count - 1))
			{
				shiftRightBtn.SetActive(true);
				if (shiftRightBtn.ClickOff())
				{
					//SWAP
					man swp = units_in_team[selected_unit_index + 1];
					units_in_team[selected_unit_index + 1] = units_in_team[selected_unit_index];
					units_in_team[selected_unit_index] = swp;
					selected_unit_index++;
					RefreshAll();
				}
			}
			else
			{
				shiftRightBtn.SetActive(false);
			}

			delBtn.SetActive(true);
			// Fires on a double click, or on a right-button release while hovering. The index
			// stays put so the next unit slides into the selection; deleting index 2 of 3 moves it
			// to 1, and deleting the only unit leaves -1.
			if (delBtn.DoubleClickOn() || (delBtn.MouseOver() && FInput.GetMouseButtonUp(1)))
			{
				delBtn.ResetDoubleClick();
				units_in_team.RemoveAt(selected_unit_index);
				if (selected_unit_index >= units_in_team.Count) selected_unit_index--;
				RefreshAll();
			}

			// Re-checks because the delete above may have emptied the list. The selector jumps to
			// its slot when inactive and glides there otherwise.
			if (selected_unit_index >= 0 && units_in_team.Count > 0)
			{
				Vector3 targetPos = current_party_buttons.GetPositionFromIndex(selected_unit_index);
				if (!man_selector.activeSelf)
				{
					man_selector.transform.localPosition = targetPos;
				}
				else
				{
					man_selector.transform.localPosition = Vector3.Lerp(man_selector.transform.localPosition, targetPos, Time.deltaTime * 30f);
				}
				man_selector.SetActive(true);
				man_selector.transform.localScale = Vector3.Lerp(man_selector.transform.localScale, Vector3.one, Time.deltaTime * 38f);
			}
		}


		// The current list is saved to its slot before the clicked slot is loaded; without that
		// write, edits to the current party would be dropped.
		if (team_presets.CurrentClickOff() >= 0)
		{
			SetTeam(inspecting_team, true);
			SetTeam(team_presets.CurrentClickOff(), false);
		}

		prev_selected_unit_index = selected_unit_index;
	}

	void WhoIsSelectedUpdate()
	{
		// A click on a party button selects that unit; otherwise the selection is kept.
		int clOff = current_party_buttons.CurrentClickOff();
		if (clOff >= 0)
			selected_unit_index = clOff;

		// On a change, the preview snaps to its hidden offset, and Update slides it back with the
		// new unit.
		if (showing_unit != SelectedMan())
		{
			main_unit_display_holder.SetHome(mudh_hide);
			showing_unit = SelectedMan();
		}
	}

	public void Reenable()
	{
		// Reloads the current slot from teamConfigs, replacing whatever units_in_team held.
		SetTeam(inspecting_team, false);
	}

	/// <summary>
	/// With write true, the slot receives a copy of units_in_team; with write false, units_in_team
	/// is rebuilt from the slot and its first unit is selected, or none if it is empty. Either way
	/// the slot becomes inspecting_team, and the team selector moves under its button and takes its
	/// accent color.
	/// </summary>
	void SetTeam(int index, bool write)
	{
		// Pads the list so any index is valid; with 2 configs, index 4 adds three.
		while (teamConfigs.Count <= index)
		{
			teamConfigs.Add(new Net_Team_Config() { });
		}

		if (write)
		{
			// ToArray stores a separate array, so later list edits don't change the slot until the
			// next write, though the man objects themselves are shared.
			teamConfigs[index].units = units_in_team.ToArray();
		}
		else
		{
			units_in_team.Clear();

			if (teamConfigs[index].units != null)
			{
				for (int i = 0; i < teamConfigs[index].units.Length; i++)
				{
					units_in_team.Add(teamConfigs[index].units[i]);
				}
			}
			if (units_in_team.Count <= 0)
			{
				selected_unit_index = -1;
			}
			else
			{
				selected_unit_index = 0;
			}
			// Clearing these makes the next frame treat the loaded unit as a fresh selection.
			prev_selected_unit_index = -1;
			showing_unit = null;
		}

		inspecting_team = index;

		Vector3 tSelectTarget = team_presets.GetPositionFromIndex(index);
		// Places the selector at an offset of (0.4, -2) from the slot button.
		tSelectTarget += new Vector3(.4f, -2f);
		team_selector.transform.localPosition = tSelectTarget;
		team_selector.transform.localScale = Vector3.zero;

		menuButton target = team_presets.AllButtons()[index];
		Color c = target.transform.Find("Accent").GetComponent<SpriteRenderer>().color;
		foreach (SpriteRenderer sr in team_selector.GetComponentsInChildren<SpriteRenderer>())
		{
			sr.color = c;
		}

		// The cost display jumps straight to the loaded party's total instead of counting toward
		// it.
		RefreshAll(true);
	}

	public void SaveAndCloseUp()
	{
		// Writes the current list into its slot; SetTeam also redoes the selector placement and
		// refresh.
		SetTeam(inspecting_team, true);
	}

	void CurrentPartyButtonsUpdate()
	{
		//Update addPartyMemberButton position
		List<menuButton> mbs = current_party_buttons.AllButtons();
		// The add button sits at the slot after the last unit, index numButtons. While it is
		// hovered, only its home moves, not its position.
		Vector3 aPos = current_party_buttons.GetPositionFromIndex(current_party_buttons.numButtons);
		addPartyMemberButton.SetHome(aPos);
		if (!addPartyMemberButton.MouseOver())
			addPartyMemberButton.transform.localPosition = aPos;

		// An empty party shows the example picker in place of the unit display. Clicking example i
		// parses example_teams[i] as JSON into the current slot and loads it.
		if (current_party_buttons.numButtons == 0)
		{
			unit_display_holder.SetActive(false);
			load_example_holder.SetActive(true);
			for (int i = 0; i < example_btns.Length; i++)
			{
				if (example_btns[i].ClickOff())
				{
					string exampleJson = example_teams[i].text;
					// Indexes teamConfigs directly, so the slot must already exist.
					teamConfigs[inspecting_team] = new Net_Team_Config(new JSONObject(exampleJson));
					Debug.Log(exampleJson);
					SetTeam(inspecting_team, false);
					// Stops at the first clicked example, because SetTeam has already rebuilt the
					// list.
					break;
				}
			}
		}
		else
		{
			unit_display_holder.SetActive(true);
			load_example_holder.SetActive(false);
		}

		// Hiding the add button caps a party at 16 units.
		addPartyMemberButton.SetActive(current_party_buttons.numButtons < 16);
		if (addPartyMemberButton.ClickOff())
		{
			// Selects the slot the new unit will take, which is the count before AddUnit appends.
			selected_unit_index = current_party_buttons.numButtons;
			AddUnit();
			RefreshPartyButtons();
		}
	}

	/// <summary>
	/// The level-1 unit takes the last unit's first previousJobs entry when it has one, otherwise
	/// that unit's jobType; an empty party starts with Archer.
	/// </summary>
	void AddUnit()
	{
		fjob target = fjob.Archer;
		man lastMan;
		if (units_in_team.Count > 0)
		{
			lastMan = units_in_team[units_in_team.Count - 1];
			if (lastMan.previousJobs == null || lastMan.previousJobs.Length == 0)
			{
				target = lastMan.jobType;
			}
			else
			{
				target = lastMan.previousJobs[0];
			}
		}

		man freshMan = new man { };
		freshMan.level = 1;
		freshMan.jobType = target;
		freshMan.GenerateRandom = true;
		freshMan.KickStart();

		units_in_team.Add(freshMan);
		RefreshAll();
	}

	public GameObject load_example_holder;
	public menuButton[] example_btns;
	public TextAsset[] example_teams;

	void OnEnable()
	{
	}

	void RefreshPartyButtons()
	{
		// Sizes the button set to the list and binds each partyMenuChar to the unit at the same
		// index.
		current_party_buttons.numButtons = units_in_team.Count;
		current_party_buttons.Refresh();
		for (int i = 0; i < current_party_buttons.numButtons; i++)
		{
			partyMenuChar t = current_party_buttons.AllButtons()[i].GetComponent<partyMenuChar>();
			t.SetMan(units_in_team[i]);
		}
	}

	public void RefreshAll(bool instant_money_change = false)
	{
		//Check for bans on units, or units with no health
		for (int i = 0; i < units_in_team.Count; i++)
		{
			if (NetGamesClient.ManIsBanned(units_in_team[i]))
			{
				units_in_team.RemoveAt(i);
				i--;
				continue;
			}
			if (units_in_team[i]._vitality == 0)
			{
				units_in_team.RemoveAt(i);
				i--;
				continue;
			}
		}
		//Check for buttons overflow
		if (selected_unit_index >= units_in_team.Count)
		{
			selected_unit_index = units_in_team.Count - 1;
		}

		RefreshPartyButtons();

		// Clearing current makes UnitDisplayUpdate see a mismatch and call SetMan again on the
		// next frame.
		main_man_display.current = null;
		main_man_shadow.current = null;

		int costOfTeam = 0;

		if (units_in_team != null && units_in_team.Count > 0)
		{
			for (int i = 0; i < units_in_team.Count; i++)
			{
				if (NetGamesClient.ManIsBanned(units_in_team[i]))
				{
					units_in_team.RemoveAt(i);
					i--;
					continue;
				}
				// Costs are recalculated before summing; units costing 40 and 25 give 65.
				units_in_team[i].CalculateCost();
				costOfTeam += units_in_team[i].cost;
			}
		}
		// The instant path sets both counter values; otherwise only the target changes, and the
		// display counts toward it.
		if (instant_money_change)
		{
			TeamDrafter_MoneyDisplay.inst.SetAmountInstant(costOfTeam);
		}
		else
		{
			TeamDrafter_MoneyDisplay.inst.actualAmount = costOfTeam;
		}
		current_cost = costOfTeam;
	}

	[HideInInspector]
	public int current_cost = 0;


	/// <summary>
	/// Mobs use the PeaceMobDrawer pair, keyed by name; other units use the manDrawer pair. The
	/// unused pair is cleared, and the name checks keep Refresh from running every frame.
	/// </summary>
	void UnitDisplayUpdate()
	{
		if (showing_unit == null)
		{
			if (main_man_display.current != null)
			{
				main_man_display.SetMan(null);
				main_man_shadow.SetMan(null);
				main_man_display.gameObject.SetActive(false);
				main_man_shadow.gameObject.SetActive(false);
			}

			main_mob_display.SetSprite(null);
			main_mob_shadow.SetSprite(null);
			return;
		}

		if (showing_unit.IsMob())
		{
			if (main_man_display.isActiveAndEnabled)
			{
				main_man_display.SetMan(null);
				main_man_shadow.SetMan(null);
				main_man_display.gameObject.SetActive(false);
				main_man_shadow.gameObject.SetActive(false);
			}
			if (!main_mob_display.name.Equals(showing_unit.mobName))
			{
				main_mob_display.name = showing_unit.mobName;
				main_mob_shadow.name = showing_unit.mobName;

				main_mob_display.Refresh("-=-");
				main_mob_shadow.Refresh("-=-");
			}
			return;
		}
		else
		{
			if (!main_mob_display.name.Equals(string.Empty))
			{
				main_mob_display.name = string.Empty;
				main_mob_shadow.name = string.Empty;

				main_mob_display.Refresh("-=-");
				main_mob_shadow.Refresh("-=-");
			}
		}

		if (main_man_display.current != showing_unit)
		{
			main_man_display.gameObject.SetActive(true);
			main_man_shadow.gameObject.SetActive(true);
			main_man_display.SetMan(showing_unit);
			main_man_shadow.SetMan(showing_unit);
		}
	}
}
