/*
 * Area effect that, outside turn state 0, pulses every two seconds against units inside its
 * radius, burning or damaging each one at most once per state-0 cycle. It saves its turn timer,
 * remaining turns and parent unit ID in slot 0 of each QuickSerializedEntity value type. An alpha
 * value drives the gradient and audio, rising while active and falling once disabled. When
 * disabled, the object deactivates on the first frame its child particle systems hold no
 * particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class damageCircle : SerializedUpdater
{
	protected override bool _ReadFromSerializedEntity(SerializedEntity se)
	{
		QuickSerializedEntity s = (QuickSerializedEntity)se;
		Convert(s, false);
		return true;
	}

	protected override SerializedEntity _ToSerializedEntity()
	{
		QuickSerializedEntity quickSerializedEntity = new QuickSerializedEntity();
		quickSerializedEntity.resource_path = resource_path;
		quickSerializedEntity.position = transform.position;
		Convert(quickSerializedEntity, true);
		return quickSerializedEntity;
	}

	/// <summary>
	/// One routine both reads and writes, so the Float, Int and String calls run in the same order
	/// in both directions; an empty ID string means no parent.
	/// </summary>
	private void Convert(QuickSerializedEntity qse, bool write)
	{
		turnT = qse.Float(0, write, turnT);
		turnsLeft = qse.Int(0, write, turnsLeft);
		if (write)
		{
			string value = string.Empty;
			if (parent != null)
			{
				value = gameStateIndex.GetID(parent.gameObject);
			}

			qse.String(0, true, value);
			return;
		}

		string text = qse.String(0, false, string.Empty);
		if (!text.Equals(string.Empty))
		{
			parent = (unit)gameStateIndex.GetBehaviour(text);
			return;
		}

		parent = null;
	}

	protected override void _DoFixedUpdate()
	{
		// Each state-0 frame empties the hit list, so units can be hit again in the next active
		// period.
		if (manager.GetCurrentState() == 0)
		{
			hitThisTurn.Clear();
		}

		if (aud != null)
		{
			aud.volume = a * 0.65f;
		}

		tools.SetAlpha(brightGradient, a * 0.35f);
		if (disabled)
		{
			a = tools.MoveFloatTowards(a, 0f, Time.deltaTime * 4f);
			bool stillEmitting = false;
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < particles.Length; i++)
			{
				if (particles[i].particleCount > 0)
				{
					stillEmitting = true;
				}

				particles[i].Stop();
			}

			if (!stillEmitting)
			{
				gameObject.SetActive(false);
			}

			return;
		}

		a = tools.MoveFloatTowards(a, 1f, Time.deltaTime * 4f);
		// State 0 rewinds both timers and sets planning; for example, with turnsLeft 1 the first
		// later non-zero frame drops it to 0, and the next state-0 frame disables the circle.
		if (manager.GetCurrentState() == 0)
		{
			if (turnsLeft <= 0)
			{
				disabled = true;
			}

			t = 0f;
			turnT = 5.1f;
			planning = true;
			return;
		}

		if (planning)
		{
			planning = false;
			turnsLeft--;
		}

		// While turnT stays positive, any unit inside the radius sets mob.mobActing on every fixed
		// update.
		turnT -= unit.fdt();
		if (turnT > 0f)
		{
			Collider2D[] nearby = Physics2D.OverlapCircleAll(transform.position, radius, abilityPrefabs.inst.justHitBoxMask);
			for (int j = 0; j < nearby.Length; j++)
			{
				if (nearby[j].transform.parent.GetComponent<unit>() != null)
				{
					mob.mobActing = true;
				}
			}
		}

		t -= unit.fdt();
		// Adding 2 keeps a steady two-second period, and because t is reset to 0 in state 0, the
		// first pulse fires on the first non-zero-state frame.
		if (t < 0f)
		{
			t += 2f;
			Collider2D[] targets = Physics2D.OverlapCircleAll(transform.position, radius, abilityPrefabs.inst.justHitBoxMask);
			for (int k = 0; k < targets.Length; k++)
			{
				unit target = targets[k].transform.parent.GetComponent<unit>();
				if (target == null || !hitThisTurn.Contains(target))
				{
					hitThisTurn.Add(target);
					// Fire circles skip units that resist fire and call AttemptBurn instead of
					// Damage.
					if (target != null && (!fire || !target.FireResist()))
					{
						if (fire)
						{
							target.AttemptBurn();
						}
						else
						{
							target.Damage(this, damage, parent, Vector2.zero, false, false);
						}
					}
				}
			}
		}
	}

	private float t;

	private float turnT = 5.1f;

	private bool planning;

	private bool disabled;

	private List<unit> hitThisTurn = new List<unit>();

	public unit parent;

	public bool hitOncePerUnit;

	public SpriteRenderer brightGradient;

	public AudioSource aud;

	public float radius = 32f;

	public int damage = 1;

	public bool fire;

	private float a;

	private int turnsLeft = 1;
}
