using UnityEngine;

/// <summary>
/// A laid mine, saved with the battle under ID. Detonate blows it up, hurting every unit its
/// layer's team may attack within the blast, and puts it away until it is laid again.
/// </summary>
public class Mine_Explosive : SerializedUpdater
{
	public int dmg;
	public bool stun;
	public string ID;

	protected override string _DesiredID()
	{
		return ID;
	}

	public void Detonate()
	{
		float blastRadius = 24f;
		Instantiate(Resources.Load<GameObject>("valkyrieSplode"), transform.position, Quaternion.identity);
		soundPlayer.PlayFromResources("sounds/cannonHit", 1f, 1f);
		camScript.inst.StartRumble(4f, 0.4f, 30f);

		foreach (Collider2D c in Physics2D.OverlapCircleAll(transform.position, blastRadius, abilityPrefabs.inst.justHitBoxMask))
		{
			unit target = ability.HitboxToUnit(c);
			if (unit.TeamCanAttack(target.team, _team))
			{
				HitActions.Action action = null;
				if (stun)
				{
					action = HitActions.MakeStun(1);
				}
				target.Damage(this, dmg, action, null, (Vector2)(target.truePos - (Vector2)transform.position), false, false);
			}
		}

		gameObject.SetActive(false);
	}
}
