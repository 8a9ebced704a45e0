using UnityEngine;

/// <summary>
/// Scene-wide store of effect prefabs, sprites and physics layer masks, reached through inst.
/// </summary>
public class abilityPrefabs : MonoBehaviour
{
	public static abilityPrefabs inst;

	/// <summary>Indices of hitEffects, for SpawnHitEffect.</summary>
	public static class HitEffectType { public const int slashHit = 1; }

	public GameObject unitObject;

	public GameObject[] hitEffects;

	public GameObject[] mobAttacks;

	public Sprite[] chargeWeapons;

	public GameObject kickSmoke;

	public LayerMask highlightAndUI;
	public LayerMask justHighlight;

	public LayerMask obstHitboxMask;
	public LayerMask justHitBoxMask;
	public LayerMask obstMask;
	public LayerMask visMask;
	public LayerMask justObstMask;
	public LayerMask fullObstMask;
	public LayerMask fullObstHitMask;
	public LayerMask justObstHitBoxMask;

	public LayerMask shroudMask;
	public LayerMask selectorMask;

	public LayerMask[] elevObst;
	public LayerMask[] elevHitObst;

	public Sprite[] arrowSprite;
	public Sprite[] bowSprite;
	public Sprite[] stuckArrowSprite;

	public GameObject arrow;
	public GameObject marksmanArrow;

	public GameObject spinReticle;
	public GameObject spinAnim;
	public GameObject daze;

	public GameObject haymakerAura;

	public GameObject leapExplosion;
	public GameObject leapReticle;

	public GameObject parryAura;
	public GameObject parryEx;
	public GameObject parryText;

	public GameObject parryHit;
	public GameObject parrySweet;

	public GameObject skullSpin;
	public GameObject skullSpinNoDisappear;
	public GameObject smokeTrail;
	public GameObject angleReticle;
	public GameObject smallSmokeEx01;
	public GameObject lastKill;

	public GameObject shield;

	public GameObject midBurst;
	public GameObject marksmanDropParticle;

	public GameObject bigShield;
	public GameObject bigShieldHitbox;

	public GameObject levelUp;

	public GameObject radialReticle;
	public GameObject dotsToReticle;

	public GameObject autoAura;
	public GameObject aggroPointer;
	public GameObject mobDrawer;

	public GameObject reticleDotsOnly;

	public GameObject shieldHit;

	public Material allWhite;

	public Sprite[] arts;

	public Sprite[] shields;
	/// <summary>
	/// Picks fixed frames 2 and 5 of the firingModesAtk sheet; needs at least 6 sprites there.
	/// </summary>
	public Sprite[] ManAtk()
	{
		Sprite[] s = new Sprite[2];
		Sprite[] spr = Resources.LoadAll<Sprite>("firingModesAtk");
		s[0] = spr[2];
		s[1] = spr[5];
		return s;
	}
	/// <summary>
	/// Picks fixed frames 0 and 3 of the same sheet.
	/// </summary>
	public Sprite[] AutAtk()
	{
		Sprite[] s = new Sprite[2];
		Sprite[] spr = Resources.LoadAll<Sprite>("firingModesAtk");
		s[0] = spr[0];
		s[1] = spr[3];
		return s;
	}
	private void Awake()
	{
		// Only a copy on an object that also carries fgm survives.
		if (GetComponent<fgm>() == null)
		{
			Destroy(gameObject);
			return;
		}
		// An active existing instance keeps the slot; an inactive one is replaced.
		if (inst != null && inst.gameObject.activeSelf)
		{
			return;
		}
		inst = this;
	}

	/// <summary>
	/// Get the arrow graphic corresponding to the direction represented by the given angle.
	/// </summary>
	/// <returns>The arrow.</returns>
	/// <param name="angle">Angle.</param>
	public Sprite GetArrow(float angle)
	{
		// 16 directions, so arrowSprite and stuckArrowSprite need 16 entries.
		return arrowSprite[tools.AngleToInt(angle, 16)];
	}
	public Sprite GetStuckArrow(float angle)
	{
		return stuckArrowSprite[tools.AngleToInt(angle, 16)];
	}

	/// <summary>
	/// Get the bow corresponding to the facing direction represented by the given angle.
	/// </summary>
	/// <returns>The bow.</returns>
	/// <param name="angle">Angle.</param>
	public Sprite GetBow(float angle, bool launched = false)
	{
		if(launched)
		{
			// The launched frames follow the 8 idle frames, so bowSprite needs 16 entries.
			return bowSprite[8 + tools.AngleToInt(angle, 8)];
		}
		return bowSprite[tools.AngleToInt(angle, 8)];
	}

	/// <summary>
	/// Get the main, typical ability available to the given job.
	/// </summary>
	/// <returns>The ability from job.</returns>
	public static ability GetAbilityFromJob(fjob jobType)
	{
		ability a = fgm.GetAbility0(jobType);
		return a;
	}

	/// <summary>
	/// Get the ability that a unit of this job type would use to defend against a mob (just ninja and guard)
	/// </summary>
	/// <returns>The defensive ability from job.</returns>
	/// <param name="jobType">Job type.</param>
	public static ability GetDefensiveAbilityFromJob(fjob jobType)
	{
		return fgm.GetAbility1(jobType);
	}

	/// <summary>
	/// Spawn the hit effect with the given index at the given target.
	/// </summary>
	/// <param name="hitIndex">Hit index.</param>
	/// <param name="u">U.</param>
	public static void SpawnHitEffect(int hitIndex, unit u)
	{
		Vector2 truePos;
		// With a drawer the effect goes 1 unit below the drawn body; otherwise 6 units above the
		// unit's transform.
		if (u.drawer != null)
		{
			truePos = u.drawer.drawBody.transform.position + new Vector3(0, -1, 0);
		}
		else
		{
			truePos = u.transform.position + new Vector3(0, 6, 0);
		}
		Instantiate(inst.hitEffects[hitIndex], truePos, Quaternion.identity);
	}
}
