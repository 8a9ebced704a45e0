/*
 * Shows on an info card what the card's unit will do next. Each frame it follows the card's unit,
 * reads the ability at the end of its queue, and sets an icon, a label and an action category from
 * it. The category picks two colours that the highlight blends between on a repeating cycle.
 * Hovering raises the widget and reports the ability, or the item for item uses, to the card's
 * mouse-over display. The widget is scaled to zero when there is no unit, when PlayerIsCommander
 * returns true, or when the unit's enemy type is not yet identified.
 */
using UnityEngine;

public class charCard_nextAction:MonoBehaviour
{
	public TextMesh text;
	public SpriteRenderer icon;
	public SpriteRenderer frame;
	Collider2D col;
	unit self;
	infoCard parent;

	public Color relaxed;
	public Color atk1;
	public Color atk2;
	public Color roam;
	public Color grd1;
	public Color grd2;

	ability a;
	battleEquipable bc;
	public SpriteRenderer hl;

	void Start()
	{
		col = GetComponent<Collider2D>();
		parent = transform.parent.GetComponent<infoCard>();
	}

	public nextAction nextA = nextAction.NONE;
	public enum nextAction
	{
		NONE,
		FLEEING,
		EVADING,
		ITEM,
		GUARDING,
		HEALING,
		ATTACKING,
		INVESTIGATING
	}

	/// <summary>
	/// Cycle timer, 0.65 seconds long, counted down in unit time.
	/// </summary>
	float ct = 0f;
	void Update()
	{
		if(parent.u != self)
		{
			self = parent.u;

		}

		if(self != null)
			Refresh();

		Vector2 mousePos = uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition);
		if(col.OverlapPoint(mousePos))
		{
			Vector3 v = transform.localPosition;
			// A hovered widget moves to z -3.5, and back to -1.7 otherwise, which changes its
			// depth relative to the card.
			v.z = -3.5f;
			transform.localPosition = v;


			parent.smo.baseAbilityMouseOver = a;
			// Items are reported separately, so the ability field is cleared to avoid showing
			// both.
			if(a is useitem)
			{
				parent.smo.baseAbilityMouseOver = null;
				parent.smo.baseItemMouseOver = bc;
			}

		}
		else
		{
			Vector3 v = transform.localPosition;
			v.z = -1.7f;
			transform.localPosition = v;
		}
		if(self == null || self.PlayerIsCommander() || self.GetComponent<EnemyTypeInfo>() != null && !self.GetComponent<EnemyTypeInfo>().IsIdentified())
		{
			transform.localScale = Vector3.zero;
			return;
		}
		else
		{
			transform.localScale = Vector3.one;
		}
		Color tint;
		Color iconTint;
		switch(nextA)
		{
			case nextAction.NONE:
				tint = relaxed;
				iconTint = relaxed;
				break;
			case nextAction.FLEEING:
			case nextAction.EVADING:
			case nextAction.INVESTIGATING:
				tint = roam;
				iconTint = grd1;
				break;
			case nextAction.ITEM:
			case nextAction.GUARDING:
			case nextAction.HEALING:
				tint = grd1;
				iconTint = grd2;
				break;

			case nextAction.ATTACKING:
				tint = atk1;
				iconTint = atk2;
				break;
			
			default:
				tint = relaxed;
				iconTint = relaxed;
				break;
		}
		ct -= unit.dt();
		// While ct is above 0.325, in the first half of each 0.65 s cycle, the highlight eases
		// toward tint; in the second half it eases toward iconTint, at a rate of 8 per second.
		if(ct < 0.325f)
			hl.color = Color.Lerp(hl.color, iconTint, Time.deltaTime * 8);
		else
			hl.color = Color.Lerp(hl.color, tint, Time.deltaTime * 8);

		if(ct < 0f)
		{
			ct += 0.65f;
		}
	}

	void Refresh()
	{

		if(self == null || self.PlayerIsCommander() || self.GetComponent<EnemyTypeInfo>() != null && !self.GetComponent<EnemyTypeInfo>().IsIdentified())
		{
			transform.localScale = Vector3.zero;
			return;
		}
		else
		{
			transform.localScale = Vector3.one;
		}
		nextA = nextAction.NONE;
		// The ability at the last queue point is taken as the next action.
		a = self.LastQueuePoint().power;
		bc = null;

		// An AI that does not disclose its actions shows a placeholder label, no icon and the
		// relaxed colouring.
		if(self.currentAI != null && !self.currentAI.discloseActions)
        {
			frame.enabled = false;
			icon.enabled = false;
			text.text = "SOMETHING";
			nextA = nextAction.NONE;
			a = new ability_nothing();
		}
		else if(a == null)
		{
			
			frame.enabled = false;
			icon.enabled = false;
			// With nothing queued, a unit with an aggro target is shown as moving, and otherwise
			// as investigating or idle.
			if(self.aggroTarget == null)
			{
				if(self.Investigating())
				{
					text.text = "INVESTIGATING";
					nextA = nextAction.INVESTIGATING;
					a = new ability_nothing();
				}else
				{
					text.text = "NOTHING";
					nextA = nextAction.NONE;
					a = new ability_nothing();
				}
			}
			else
			{
				a = new ability_evading();
				text.text = "MOVING";
				nextA = nextAction.EVADING;
			}


		}
		else if(a is useitem)
		{
			bc = (a as useitem).ToUse();
			frame.enabled = true;
			icon.enabled = true;
			icon.sprite = item.FindItemSprite(bc.name.ToString());
			text.text = "USING ITEM";
			nextA = nextAction.ITEM;
		}else
		{

			frame.enabled = true;
			icon.enabled = true;
			// Icons are looked up by ability name under abilityArt/16.
			icon.sprite = Resources.Load<Sprite>("abilityArt/16/" + a.name);
			if(a.guard)
			{
				text.text = "GUARDING";
				nextA = nextAction.GUARDING;
			}
			else if(a.isHeal)
			{
				text.text = "HEALING";
				nextA = nextAction.HEALING;
			}
			else if(self.Investigating())
			{
				text.text = "INVESTIGATING";
				nextA = nextAction.ATTACKING;
			}
			else
			{
				text.text = "ATTACKING";
				nextA = nextAction.ATTACKING;
			}


		}
	}
}
