/*
 * Lets a unit pick up another unit and drop it on a later turn, with the carrying and throwTurn
 * flags carrying state across turns. During the act, ActUpdate grabs the first unit found in
 * range, parents it to the carrier and finishes the act; if no unit is grabbed, a 5-second timer
 * ends the act. NewTurn then arms the throw turn. PassiveUpdate releases the carried unit when the
 * drop timer runs out or the carrier stops, placing it just ahead of the carrier's motion.
 */
using UnityEngine;

[System.Serializable]
public class carry : ability
{
	private float timer = 5f;

	private float fullTimer = 5f;

	private SpriteRenderer sr;

	public bool carrying;

	public bool throwTurn;

	private unit carryingThis;

	private unit trackingThis;

	/// <summary>
	/// Seconds left before the drop during the throw turn; NewTurn sets it to dropTimerFull.
	/// </summary>
	private float dropTimer;

	private float dropTimerFull = 5f;

	/// <summary>
	/// Carrier position from the previous passive update of the throw turn, used to find the drop
	/// direction.
	/// </summary>
	private Vector2 prevPos;

	private SpriteRenderer aura;

	private bool acting;

	public carry()
	{
		code = 12;
		totalCooldown = 4;
		name = "Carry";
		canUseAuto = false;
		noMoveAfterCast = false;
		description = "Unit picks up\nnearest ally, then\ndrops them on the\nnext turn.";
	}

	/// <summary>
	/// The first new turn after a pickup arms the throw turn; later turns do not re-arm it while
	/// throwTurn stays set.
	/// </summary>
	public override void NewTurn()
	{
		if (carrying && !throwTurn)
		{
			dropTimer = dropTimerFull;
			throwTurn = true;
		}
	}

	public override void Reset()
	{
		ignoreForContinue = true;
		acting = false;
		if (sr == null)
		{
			sr = Object.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0f, 8f, 0f);
			sr.color = Color.blue;
		}
		if (parent.drawer.drawBody != null)
		{
			sr.transform.parent = parent.drawer.drawBody;
		}
		else
		{
			sr.transform.parent = parent.transform;
		}
		if (aura == null)
		{
			aura = Object.Instantiate(abilityPrefabs.inst.parryAura).GetComponent<SpriteRenderer>();
			if (parent.drawer.drawBody != null)
			{
				aura.transform.parent = parent.drawer.drawBody;
			}
			else
			{
				aura.transform.parent = parent.transform;
			}
			aura.transform.localPosition = new Vector3(0f, 6f, 0f);
			aura.color = Color.blue;
		}
		sr.GetComponent<Renderer>().enabled = false;
		aura.GetComponent<Renderer>().enabled = false;
		code = 12;
		totalCooldown = 4;
		name = "Carry";
		canUseAuto = false;
		noMoveAfterCast = false;
		description = "Unit picks up\nnearest ally, then\ndrops them on the\nnext turn.";
	}

	protected override void _CancelAim()
	{
		sr.GetComponent<Renderer>().enabled = false;
	}

	public override void AimUpdate()
	{
		sr.GetComponent<Renderer>().enabled = true;
		if (unit.mouseClick && !uiCam.overlapGUI)
		{
			FinishAiming();
			sr.GetComponent<Renderer>().enabled = false;
		}
	}

	public override void StartAbility()
	{
		acting = true;
		timer = fullTimer;
		aura.GetComponent<Renderer>().enabled = true;
		Debug.Log("start");
	}

	public override void ActUpdate()
	{
		Debug.Log(0);
		// Once a throw turn is armed, act updates do nothing and PassiveUpdate drives the drop.
		if (throwTurn)
		{
			return;
		}
		Debug.Log(1);
		timer -= unit.fdt();
		if (timer < 0f)
		{
			timer = 0f;
			acting = false;
			aura.GetComponent<Renderer>().enabled = false;
			parent.FinishActAbility(false);
		}
		// Takes the first collider in range whose parent holds a unit other than the carrier,
		// which is not necessarily the nearest.
		Collider2D[] array = Physics2D.OverlapCircleAll(parent.truePos, range, abilityPrefabs.inst.justHitBoxMask);
		foreach (Collider2D obj in array)
		{
			unit component = ((Component)obj.transform.parent).GetComponent<unit>();
			if (!(component != null) || !(component != parent))
			{
				continue;
			}
			Debug.Log(2);
			// The picked unit is disabled, stopped, reported stopped to manager, then parented 8
			// units above the carrier. The carrier's health bar moves up to 21 and the carried
			// unit's bar is scaled to zero.
			carryingThis = component;
			carryingThis.active = false;
			carryingThis.StopActing();
			manager.ReportStop(carryingThis.battleID);
			carrying = true;
			((Component)carryingThis).transform.parent = ((Component)parent).transform;
			((Component)carryingThis).transform.localPosition = new Vector3(0f, 8f, 0.02f);
			((Component)((Component)parent).GetComponentInChildren<healthBar>()).transform.localPosition = new Vector3(0f, 21f, 0f);
			((Component)((Component)carryingThis).GetComponentInChildren<healthBar>()).transform.localScale = Vector3.zero;
			parent.FinishActAbility(false);
			soundPlayer.PlaySound(19);
			break;
		}
	}

	public override void PassiveUpdate()
	{
		if (!(carryingThis != null) || !throwTurn)
		{
			return;
		}
		dropTimer -= unit.fdt();
		carryingThis.moving = false;
		// The drop happens when the timer runs out or as soon as the carrier stops moving.
		if (dropTimer <= 0f || !parent.moving)
		{
			carryingThis.active = true;
			carryingThis.StopActing();
			((Component)carryingThis).transform.parent = null;
			// The unit lands 7 units ahead along the carrier's last movement. If the carrier has
			// not moved since prevPos, the normalized vector is zero and the unit lands on the
			// carrier's position.
			Vector2 normalized = (parent.truePos - prevPos).normalized;
			carryingThis.truePos = parent.truePos + normalized * 7f;
			((Component)((Component)parent).GetComponentInChildren<healthBar>()).transform.localPosition = new Vector3(0f, 11f, 0f);
			((Component)((Component)carryingThis).GetComponentInChildren<healthBar>()).transform.localScale = Vector3.one;
			carryingThis.SetDrawBodyY(10f);
			carryingThis = null;
			carrying = false;
			throwTurn = false;
			soundPlayer.PlaySound(22);
		}
		// Updated only while a throw turn is active, after the drop check.
		prevPos = parent.truePos;
	}
}
