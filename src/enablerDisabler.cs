/*
 * An interactable that toggles between two states. The forward use disables toDisable and enables
 * toEnable, and the next use reverses this. Each accepted use plays a clip and rumbles the camera,
 * and it is accepted at most once while interactedThisTurn is set. A non-reusable one deactivates
 * itself after its first use. PlanUse queues an interaction for the selected unit only when that
 * unit is within range.
 */
using UnityEngine;

public class enablerDisabler : interactable
{
	public override void PlanUse(unit u)
	{
		if (player.inst.selected != null && (player.inst.selected.truePos - (Vector2)base.transform.position).magnitude <= this.range)
		{
			player.inst.selected.AddInteract(this, Vector2.zero);
		}
	}

	public override void Use(unit u, Vector2 d)
	{
		// A refused use still calls FinishActAbility, so the acting unit's action ends either way.
		if (this.interactedThisTurn || (!this.canBeReused && !this.forward))
		{
			u.FinishActAbility(false);
			return;
		}
		// justUsed records which unit last triggered the switch.
		this.justUsed = u;
		this.interactedThisTurn = true;
		if (this.forward)
		{
			this.forward = false;
			if (this.toDisable != null)
			{
				this.toDisable.SetActive(false);
			}
			if (this.toEnable != null)
			{
				this.toEnable.SetActive(true);
			}
		}
		else
		{
			this.forward = true;
			if (this.toDisable != null)
			{
				this.toDisable.SetActive(true);
			}
			if (this.toEnable != null)
			{
				this.toEnable.SetActive(false);
			}
		}
		if (this.toPlay != null)
		{
			soundPlayer.PlayClip(this.toPlay);
		}
		if (this.toRumble != null)
		{
			this.toRumble.Rumble();
		}
		u.FinishActAbility(false);
		if (!this.canBeReused)
		{
			base.gameObject.SetActive(false);
		}
	}

	public GameObject toEnable;

	public GameObject toDisable;

	public bool canBeReused;

	public AudioClip toPlay;

	public camRumbler toRumble;

	public unit justUsed;

	private bool forward = true;
}
