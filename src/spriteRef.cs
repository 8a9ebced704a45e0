/*
 * Serves character art and colors from one registered instance and from Resources folders. Awake
 * registers the instance only when the object also has fgm, and otherwise deactivates it. Most
 * static getters read through inst, so they need that registration first. Torso, leg and weapon
 * sprites come from bodySets sheets picked by fixed index layouts. Hair and skin choices can be
 * drawn from a seed, which reseeds Unity's global random generator.
 */
using System;
using UnityEngine;

public class spriteRef : MonoBehaviour
{
	public GameObject spriteObject;
	public GameObject blip;
	public GameObject particleObject;
	public GameObject mapBlip;
	public GameObject damageText;
	public GameObject healthTag;
	public GameObject fadedSpriteObject;
	public Color    redBlipColor;
	public Color    redBlipHalf;
	public Color    assistBlipColor;
	public Color    assistBlipHalf;
	public Sprite   head;
	public Sprite   shadow;
	public GameObject             helmet;
	public Sprite[] hairStyles;
	public Sprite[] weapons;
	public Sprite[] greatWeapons;
	public Sprite[] shields;
	public Sprite[] greatShields;
	public Color[]  skinColors;
	public Color[]  hairColors;
	public Sprite[] nude;
	public Sprite[] soldier;
	public Sprite[] knight;
	public Sprite[] greatknight;
	public Sprite[] titan;
	public Sprite[] fighter;
	public Sprite[] warrior;
	public Sprite[] champion;
	public Sprite[] vagrant;
	public Sprite[] swordsman;
	public Sprite[] archer;
	public Sprite[] ranger;
	public Sprite[] duelist;
	public Sprite[] swordmaster;
	public Sprite[] archerFire;
	public Sprite[] archerBow;
	public static   spriteRef inst;

	public void Awake()
	{
		if (GetComponent<fgm>() == null)
		{
			gameObject.SetActive(false);
			return;
		}
		inst = this;
	}

	/// <summary>
	/// The only getter here that checks for a missing instance; it returns null instead of reading
	/// inst.
	/// </summary>
	public static Transform GetTransform()
	{
		if (inst == null) { return null; }
		return inst.transform;
	}

	public static GameObject GetMapBlip()
	{
		return inst.mapBlip;
	}

	public static bool GetSkinShowing(int jobIndex)
	{
		return true;
	}

	public static Sprite GetNude(int frameIndex)
	{
		return inst.nude[frameIndex];
	}
	public static Color GetRedBlipColor()
	{
		return inst.redBlipColor;
	}
	public static Color GetRedBlipHalfColor()
	{
		return inst.redBlipHalf;
	}
	public static Color GetAssistBlipColor()
	{
		return inst.assistBlipColor;
	}
	public static Color GetAssistBlipHalfColor()
	{
		return inst.assistBlipHalf;
	}

	/// <summary>
	/// Needs no instance: each call creates a new object named s with a SpriteRenderer.
	/// </summary>
	public static GameObject GetSpriteObject(string s = "spriteObject")
	{
		return new GameObject(s).AddComponent<SpriteRenderer>().gameObject;
	}

	public static GameObject GetParticleObject()
	{
		return inst.particleObject;
	}

	public static GameObject GetBlip()
	{
		return inst.blip;
	}

	/// <summary>
	/// team is not used; the lowercased job name picks the folder, so fjob.Knight loads
	/// bodySets/torso_knight.
	/// </summary>
	public static Sprite[] GetTorsos(fjob jobType, int team = 0)
	{
		string s = "skin";
		s = jobType.ToString().ToLower();
		return Resources.LoadAll<Sprite>("bodySets/torso_" + s);
	}

	public static Sprite[] GetSkins()
	{
		string s = "skin";
		return Resources.LoadAll<Sprite>("bodySets/torso_" + s);
	}

	/// <summary>
	/// Sheets hold a down and an up sprite per team, but team is forced to 0, so index 0 is
	/// returned facing down and 1 facing up. A negative job or an empty sheet returns null.
	/// </summary>
	public static Sprite GetTorso(int jobType, bool facingUp, int team = 0)
	{
		if (jobType < 0) { return null; }
		team = 0;
		string s = "skin";
		s = ((fjob)jobType).ToString().ToLower();
		Sprite[] sl = Resources.LoadAll<Sprite>("bodySets/torso_" + s);
		if (sl.Length < team * 2 + 2)
		{
			team = 0;
		}
		if (sl.Length == 0) { return null; }
		if (facingUp)
		{
			return sl[1 + 2 * team];
		}
		else
		{
			return sl[2 * team];
		}
	}

	/// <summary>
	/// Same pair layout on a supplied array. A team whose pair runs past the end falls back to team
	/// 0: with 4 sprites, team 1 facing up gives index 3, while team 2 reverts to 0 or 1.
	/// </summary>
	public static Sprite GetTorsoFrom(Sprite[] f, bool facingUp, int team = 0)
	{
		if (f.Length < team * 2 + 2)
		{
			team = 0;
		}
		if (f.Length == 0) { return null; }
		if (facingUp)
		{
			return f[1 + 2 * team];
		}
		else
		{
			return f[2 * team];
		}
	}

	/// <summary>
	/// overrideWeapon names a sprite under Resources/Weapons; if it is empty or fails to load, the
	/// job's default weapon is used.
	/// </summary>
	public static Sprite GetWeapon(man m)
	{
		Sprite s = null;
		if (m.overrideWeapon != null && m.overrideWeapon.Length > 0)
		{
			s = Resources.Load<Sprite>("Weapons/" + m.overrideWeapon);
		}
		if(s == null)
		{
			return JobWeapon(m.jobType);
		}
		return s;
	}

	/// <summary>
	/// Maps jobs to slots in bodySets/weapons. Medic, Nurse, Healmaster and any unlisted job get no
	/// weapon sprite.
	/// </summary>
	public static Sprite JobWeapon(fjob jobType)
	{
		Sprite[] ss = Resources.LoadAll<Sprite>("bodySets/weapons");
		switch (jobType)
		{
		case fjob.Soldier:   return ss[2];
		case fjob.Peltast:      return ss[2];
		case fjob.Swordsman:   return ss[0];
		case fjob.Knight:   return ss[0];
		case fjob.Swordmaster:   return ss[0];
		case fjob.Sabreur:   return ss[0];
		case fjob.Verutine:   return ss[0];
		case fjob.Archer:    return ss[4];
		case fjob.Ranger:    return ss[4];
		case fjob.Marksman: return ss[4];
		case fjob.Nomad:     return ss[4];
		case fjob.Champion:  return ss[3];
		case fjob.Medic:   return null;
		case fjob.Nurse:   return null;
		case fjob.Healmaster:   return null;
		case fjob.Thief:     return ss[5];
		case fjob.Rogue:     return ss[5];
		case fjob.Assassin:  return ss[5];
		case fjob.Warrior:  return ss[1];
		}
		return null;
	}

	/// <summary>
	/// A negative index means no weapon.
	/// </summary>
	public static Sprite GetWeaponWithIndex(int i)
	{
		Sprite[] ss = Resources.LoadAll<Sprite>("bodySets/weapons");
		if (i < 0)
		{
			return null;
		}
		return ss[i];
	}

	/// <summary>
	/// widePants is indexed by job, and jobs past its length use regular legs. Index -1 gives the
	/// base pair (0 down, 1 up); otherwise down frames start at 2 and up frames at 6, so index 1
	/// facing up reads ss[7].
	/// </summary>
	public static Sprite GetLegs(int index, bool facingUp, int jobType = 0)
	{
		bool wide = false;
		if (jobType < jobNames.inst.widePants.Length)
		{
			wide = jobNames.inst.widePants[jobType];
		}
		Sprite[] ss;
		if (wide)
		{
			ss = Resources.LoadAll<Sprite>("bodySets/legs_wide");
		}
		else
		{
			ss = Resources.LoadAll<Sprite>("bodySets/legs");
		}
		if (index == -1)
		{
			if (facingUp)
			{
				return ss[1];
			}
			return ss[0];
		}
		if (facingUp)
		{
			return ss[6 + index];
		}
		return ss[2 + index];
	}

	public static Sprite GetHeadSprite()
	{
		return inst.head;
	}

	public static Sprite GetShadowSprite()
	{
		return Resources.Load<Sprite>("shadow");
	}

	/// <summary>
	/// type selects the frame array and index selects the frame; any type not listed falls back to
	/// nude.
	/// </summary>
	public static Sprite GetBodySprite(int type, int index)
	{
		switch (type)
		{
		case 0: return inst.nude[index];
		case 1: return inst.soldier[index];
		case 2: return inst.knight[index];
		case 3: return inst.titan[index];
		case 4: return inst.fighter[index];
		case 5: return inst.vagrant[index];
		case 6: return inst.swordsman[index];
		case 7: return inst.archer[index];
		case 8: return inst.warrior[index];
		case 9: return inst.champion[index];
		case 10: return inst.ranger[index];
		case 11: return inst.duelist[index];
		case 12: return inst.swordmaster[index];
		default: return inst.nude[index];
		}
	}

	public static Sprite GetHairStyle(int style)
	{
		if (style < 0 || style >= inst.hairStyles.Length) { return null; }
		return inst.hairStyles[style];
	}
	/// <summary>
	/// shield and great choose one of four arrays, which the toolType value then indexes directly.
	/// </summary>
	public static Sprite GetWeapon(bool shield, bool great, toolType type)
	{
		if (shield)
		{
			if (great)
			{
				return inst.greatShields[(int)type];
			}
			return inst.shields[(int)type];
		}
		else
		{
			if (great)
			{
				return inst.greatWeapons[(int)type];
			}
			return inst.weapons[(int)type];
		}
	}

	/// <summary>
	/// The same seed always yields the same pick, so a look is reproducible; reseeding also resets
	/// Unity's shared random state for later callers.
	/// </summary>
	public static Sprite RandomHairStyle(int seed)
	{
		UnityEngine.Random.InitState(seed);
		int i = Mathf.FloorToInt(UnityEngine.Random.value * inst.hairStyles.Length);
		return inst.hairStyles[i];
	}

	/// <summary>
	/// Returns the same index RandomHairStyle picks for the same seed, so the choice can be stored
	/// as an int.
	/// </summary>
	public static int RandomHairInt(int seed)
	{
		UnityEngine.Random.InitState(seed);
		int i = Mathf.FloorToInt(UnityEngine.Random.value * inst.hairStyles.Length);
		return i;
	}

	public static Color RandomHairColor(int seed)
	{
		UnityEngine.Random.InitState(seed);
		int i = Mathf.FloorToInt(UnityEngine.Random.value * inst.hairColors.Length);
		return inst.hairColors[i];
	}

	public static Color RandomSkinColor(int seed)
	{
		UnityEngine.Random.InitState(seed);
		int i = Mathf.FloorToInt(UnityEngine.Random.value * inst.skinColors.Length);
		return inst.skinColors[i];
	}


	/// <summary>
	/// job is ignored; only index selects the frame.
	/// </summary>
	public static Sprite GetArcherFire(int job, int index)
	{
		return inst.archerFire[index];
	}

	public static Sprite GetArcherBow(int index)
	{
		return inst.archerBow[index];
	}

	public static int StyleLength()
	{
		return inst.hairStyles.Length;
	}

	public static int HairColorLength()
	{
		return inst.hairColors.Length;
	}

	public static int SkinColorLength()
	{
		return inst.skinColors.Length;
	}

	public static Color GetHairColor(int i)
	{
		return inst.hairColors[i];
	}

	public static Color GetSkinColor(int i)
	{
		return inst.skinColors[i];
	}
}
