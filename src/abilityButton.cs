/*
 * Drives one ability slot on a unit info card. Each frame it reads the card's unit and the power
 * at powerIndex, then picks the button sprite, ability art, type icon and alpha. It also turns
 * mouse releases into aiming, toggling or firing-mode switches on that unit. Update chooses
 * DoUpdate for usable powers, VisualUpdate for display-only ones, or hides the slot. LateUpdate
 * then sets the art alpha and writes the cooldown into text. A static registry of buttons lets
 * SetButtonsActive show or hide every slot at once.
 */
using System;
using UnityEngine;

public class abilityButton : MonoBehaviour
{
	public int powerIndex;

	public Sprite[] activeAnim;

	public Sprite def;
	public Sprite lit;

	SpriteRenderer sr;
	SpriteRenderer art;
	infoCard parent;

	bool active = true;

	public TextMesh text;

	public Sprite[] arts;

	/// <summary>
	/// Holds 30 buttons once Start creates it; numButtons counts the filled slots.
	/// </summary>
	public static abilityButton[] allButtons;
	public static int numButtons;

	int activeFrame;
	float timer;

	Vector3 regScale = Vector3.one;
	private void Awake()
	{
		regScale = transform.localScale;
		// Each button clears the shared registry when it wakes and re-registers in Start, so the
		// list holds the buttons that ran Start since the last Awake.
		allButtons = null;
		numButtons = 0;
		parent = transform.parent.GetComponent<infoCard>();
		sr = GetComponent<SpriteRenderer>();
		art = transform.Find("buttonArt").GetComponent<SpriteRenderer>();
		text.text = string.Empty;

		// A small child icon, at half scale and offset up-right in front, that shows whether the
		// power attacks, guards or heals; its three sprites are loaded once below.
		typeIndicator = new GameObject("indic").AddComponent<SpriteRenderer>();
		typeIndicator.gameObject.layer = gameObject.layer;
		typeIndicator.transform.parent = transform;
		typeIndicator.transform.localPosition = new Vector3(3, 3, -5);
		typeIndicator.transform.localScale = new Vector3(.5f, .5f, .5f);

		atk = Resources.Load<Sprite>("attackIcon");
		grd = Resources.Load<Sprite>("guardIcon");
		hea = Resources.Load<Sprite>("healIcon");
	}
	private void Start()
	{
		if (allButtons == null)
		{
			allButtons = new abilityButton[30];
		}
		allButtons[numButtons] = this;
		numButtons += 1;
	}
	public static void SetButtonsActive(bool b)
	{
		for (int i = 0; i < numButtons; i++)
		{
			allButtons[i].gameObject.SetActive(b);
		}
	}
	/// <summary>
	/// Copies the cached string f into every TextMesh under text, text included.
	/// </summary>
	void SetAllTexts()
	{
		foreach (TextMesh tm in text.GetComponentsInChildren<TextMesh>())
		{
			tm.text = f;
		}
	}
	void SetExtraIcons()
	{
		// Hides both follow-up markers when the card has no unit or the slot is empty or out of
		// range.
		if (parent.u == null || parent.u.powers == null || parent.u.powers.Length <= powerIndex || parent.u.powers[powerIndex] == null)
		{
			canMoveAfter.SetActive(false);
			canAbilityAfter.SetActive(false);
			return;
		}
		ability a = parent.u.powers[powerIndex];
		canMoveAfter.SetActive(!a.expendsMove);
		canAbilityAfter.SetActive(a.canUseAbilityAfterward);
	}
	public GameObject canMoveAfter;
	public GameObject canAbilityAfter;
	/// <summary>
	/// The last value copied from text.text into the child text meshes; Update copies again only
	/// when the two differ.
	/// </summary>
	string f = "qweqw";
	SpriteRenderer typeIndicator;
	Sprite atk;
	Sprite grd;
	Sprite hea;
	// Update is called once per frame
	void Update()
	{
		// text.text works as a one-frame mailbox: LateUpdate writes the cooldown into it, the next
		// Update copies it to all child meshes, and the line below clears it so a stale number
		// does not stay.
		if (f != text.text)
		{
			f = text.text;
			SetAllTexts();
		}

		// Copies the art renderer's state from the previous frame, before both renderers are
		// re-enabled below and the branches decide again.
		typeIndicator.GetComponent<Renderer>().enabled = art.GetComponent<Renderer>().enabled;

		text.text = ("");

		GetComponent<Renderer>().enabled = true;
		art.GetComponent<Renderer>().enabled = true;

		SetExtraIcons();
		// The slot is interactive only when a player exists, the card is displayed, the power is
		// off cooldown and the unit has not used its ability. Otherwise a present power with a
		// non-negative code is only drawn, and anything else is hidden.
		if (active && player.inst != null && parent.display && parent.u != null && parent.u.powers != null && parent.u.powers.Length > powerIndex && parent.u.cooldowns[powerIndex] <= 0 && !parent.u.usedAbility && parent.u.powers[powerIndex] != null)
		{
			DoUpdate();
		}
		else if (active && parent.u != null && parent.u.powers != null && parent.u.powers.Length > powerIndex && parent.u.powers[powerIndex] != null && parent.u.powers[powerIndex].code >= 0)
		{
			VisualUpdate();
		}
		else
		{
			GetComponent<Renderer>().enabled = false;
			art.GetComponent<Renderer>().enabled = false;
		}
		if (parent != null && parent.u != null)
		{
			// Hides the slot, even if a branch above enabled it, whenever the unit has no power at
			// this index.
			if (parent.u.powers == null || parent.u.powers.Length <= powerIndex || parent.u.powers[powerIndex] == null)
			{
				GetComponent<Renderer>().enabled = false;
				art.GetComponent<Renderer>().enabled = false;
			}
		}
		// Holding UnitInfo shrinks the button to zero scale instead of deactivating it, so Update
		// keeps running and the scale comes back on release.
		if (FInput.GetButton("UnitInfo"))
		{
			transform.localScale = Vector3.zero;
		}
		else
		{
			transform.localScale = regScale;
		}
	}
	private bool ShouldDisplay(unit u, int index)
	{
		// && binds tighter than ||, so another team's powers always count as displayable. The
		// player's own powers need to be not queued, with no ability used and the buffer timer at
		// or below zero.
		return u.team != player.Team() || !u.powers[index].queued && !u.usedAbility && u.abilityBufferTimer <= 0;
	}
	void LateUpdate()
	{
		if (parent.u != null && parent.u.powers.Length > powerIndex)
		{
			// Cooldown takes priority: the art goes to half alpha and text shows the remaining
			// count. For example, cooldowns[i] = 2 shows 2, which the next Update copies to the
			// child meshes.
			if (parent.u.cooldowns[powerIndex] > 0)
			{
				art.color = new Color(1, 1, 1, .5f);
				text.text = (parent.u.cooldowns[powerIndex].ToString());
			}
			else if(parent.u.powers[powerIndex] != null && parent.u.powers[powerIndex].enabled && ShouldDisplay(parent.u, powerIndex))
			{
				art.color = Color.white;
			}
			else
			{
				art.color = new Color(1, 1, 1, .25f);
			}
			if (parent.u.powers[powerIndex] == null)
			{
				text.text = string.Empty;
			}
		}
		else
		{
			art.color = Color.white;
		}
	}
	void DoUpdate()
	{
		if (parent.u.usedAbility)
		{
			return;
		}
		unit pl = parent.u;

		// Lets touches produce the mouse events that the hover and release checks below rely on.
		Input.simulateMouseWithTouches = true;
		if (parent == null || parent.u == null || parent.u.powers == null || parent.u.powers[powerIndex] == null)
		{
			return;
		}

		art.sprite = Resources.Load<Sprite>("abilityArt/16/" + parent.u.powers[powerIndex].name);
		if (parent.u.powers[powerIndex].enabled && !parent.u.powers[powerIndex].queued && !parent.u.usedAbility)
		{
			art.color = new Color(1, 1, 1, 1);
		}
		else
		{
			art.color = new Color(1, 1, 1, .5f);
		}

		// The animated state applies when the unit is aiming this power, or when it is a toggled
		// power that is currently active.
		if (parent.u.aimingPower == parent.u.powers[powerIndex] || (parent.u.powers[powerIndex].toggled && parent.u.powers[powerIndex].active))
		{
			ability a = parent.u.powers[powerIndex];
			timer -= unit.dt();
			text.text = string.Empty;
			if (timer < 0)
			{
				// Moves to the next frame of activeAnim each time 0.033 of unit.dt() has passed,
				// wrapping to frame 0 at the end.
				timer = .033f;
				activeFrame += 1;
				if (activeFrame >= activeAnim.Length)
				{
					activeFrame = 0;
				}
				sr.sprite = activeAnim[activeFrame];
			}
			if (GetComponent<Collider2D>().OverlapPoint(uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition)))
			{
				Debug.Log("aa");
				uiCam.overlapGUI = true;
				// Hover is still claimed for the GUI, but a release on a disabled, cooling or
				// buffered power only plays the deny sound.
				if (!pl.powers[powerIndex].enabled || pl.cooldowns[powerIndex] > 0 || pl.abilityBufferTimer > 0)
				{
					if (FInput.GetMouseButtonUp(0))
					{
						soundPlayer.PlayFromResources("sounds/deny");
					}
				}
				else
				{
					Debug.Log("aa2");
					parent.smo.abilityMouseOver = this;
					if (FInput.GetMouseButtonUp(0) && pl != null)
					{
						// Switching away from another aimed power cancels that aim first; clicking
						// the power already being aimed switches its firing mode instead.
						if (pl.aimingPower != pl.powers[powerIndex])
						{
							pl.CancelAim();
						}
						if(pl.powers[powerIndex].toggled)
						{
							pl.powers[powerIndex].Toggle();
						}
						else if (pl.aimingPower == pl.powers[powerIndex])
						{
							pl.aimingPower.SwitchFiringMode();
						}
						else
						{
							pl.aimingPower = pl.powers[powerIndex];
						}
					}
				}
			}
		}
		else
		{
			text.text = (string.Empty);
			sr.sprite = def;
			// In the idle state the sprite is lit while hovered, and a release cancels any other
			// aim, then denies, toggles or starts aiming depending on the power.
			if (GetComponent<Collider2D>().OverlapPoint(uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition)))
			{
				sr.sprite = lit;
				uiCam.overlapGUI = true;
				parent.smo.abilityMouseOver = this;
				if (FInput.GetMouseButtonUp(0))
				{
					if (pl.aimingPower != pl.powers[powerIndex])
					{
						pl.CancelAim();
					}
					if (!parent.u.powers[powerIndex].enabled)
					{
						soundPlayer.PlayFromResources("sounds/deny");
					}
					else if (parent.u.powers[powerIndex].toggled)
					{
						parent.u.powers[powerIndex].Toggle();
					}
					else
					{
						parent.u.aimingPower = parent.u.powers[powerIndex];
					}
				}
			}
		}
	}

	void VisualUpdate()
	{
		// Indexed by the power's code, which Update has already checked is non-negative; a null
		// art hides the whole slot, type icon included.
		if (abilityPrefabs.inst.arts[parent.u.powers[powerIndex].code] == null)
		{
			art.GetComponent<Renderer>().enabled = false;
			sr.GetComponent<Renderer>().enabled = false;
			text.text = (string.Empty);
			typeIndicator.GetComponent<Renderer>().enabled = false;
			return;
		}

		if (parent.u.powers[powerIndex].enabled && !parent.u.powers[powerIndex].queued && !parent.u.usedAbility)
		{
			art.color = new Color(1, 1, 1, 1);
		}
		else
		{
			art.color = new Color(1, 1, 1, .5f);
		}

		ability wep = parent.u.powers[powerIndex];
		// Guard is checked before heal, so a power flagged as both shows the guard icon; anything
		// else shows the attack icon.
		if(wep.guard)
		{
			typeIndicator.sprite = grd;
		}
		else if (wep.isHeal)
		{
			typeIndicator.sprite = hea;
		}
		else
		{
			typeIndicator.sprite = atk;
		}
		Input.simulateMouseWithTouches = true;
		art.sprite = Resources.Load<Sprite>("abilityArt/16/" + parent.u.powers[powerIndex].name.ToLower());
		if (parent.u.aimingPower == parent.u.powers[powerIndex])
		{
			timer -= unit.dt();
			if (timer < 0)
			{
				// The display-only animation runs slower, at one frame per 0.08 of unit.dt().
				timer = .08f;
				activeFrame += 1;
				if (activeFrame >= activeAnim.Length)
				{
					activeFrame = 0;
				}
				sr.sprite = activeAnim[activeFrame];
			}
		}
		else
		{
			sr.sprite = def;
			// Hover here only highlights and claims the GUI; no clicks reach the unit on this
			// path.
			if (GetComponent<Collider2D>().OverlapPoint(uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition)))
			{
				sr.sprite = lit;
				parent.smo.abilityMouseOver = this;
				uiCam.overlapGUI = true;
			}
		}
	}
	/// <summary>
	/// Get the ability associated with this button
	/// </summary>
	/// <returns>The ability.</returns>
	public ability GetAbility()
	{
		// Has no checks: the card must have a unit whose powers array covers powerIndex.
		return parent.u.powers[powerIndex];
	}
}
