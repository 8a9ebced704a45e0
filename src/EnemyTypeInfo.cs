/*
 * Describes one enemy type as data on a prefab and turns it into game objects on demand. Static
 * GetInfo finds the prefab under "Enemies/" by the enum name with underscores shown as spaces.
 * Spot records in the current save that the type has been identified, then shows its tooltip.
 * MakeMan builds a man from the stat fields, random looks from the HumanTypeInfo for humanType,
 * optional torso sprites and named abilities.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class EnemyTypeInfo : MonoBehaviour {
    public EnemyType myType;
    public List<Tip> tattle;
    [TextArea(3, 10)]
    public string profile;
    public string shortDescription;
    public int vit;
    public int str;
    public int def;
    public int spd;
    public int rng;
    public string[] abilities;
    public string behavior;
    public string mobName;
    public List<MobAnimation> animations;

    public HumanType humanType = HumanType.Grunt;
    public flamChar character = flamChar.None;
    public string weapon = "";
    public string spriteType = "other";
    public int experience = 1;
    public int silver = 1;

    public PhysicalAttributes phys;

    /// <summary>
    /// Matches names without regard to case and returns the first match; returns null when the list
    /// is missing or nothing matches.
    /// </summary>
    public MobAnimation GetMobAnimation(string animName) {
        if (animations == null) {
            return null;
        }
        
        for (int i = 0; i < animations.Count; i++) {
            if (animations[i].name.ToLower().Equals(animName.ToLower())) {
                return animations[i];
            }
        }

        return null;
    }

    void Start() {
        // ExecuteInEditMode lets this run in the editor, where each tip's title is kept in step
        // with myType; outside the editor Start does nothing.
        if (Application.isEditor) {

            for (int i = 0; i < tattle.Count; i++) {
                tattle[i].title = Name(myType);
            }
            return;
        }



    }
    [System.Serializable]
    public class PhysicalAttributes {
        public float hitbox_width_scale = 1;
        public float hitbox_height_scale = 1;
    }

    /// <summary>
    /// Turns the enum name into display text, e.g. a value Grey_Knight gives "Grey Knight".
    /// </summary>
    public static string Name(EnemyType et) {
        string s = et.ToString();
        s = s.Replace('_', ' ');
        return s;
    }

    /// <summary>
    /// None has no prefab, so it returns null instead of trying to load one.
    /// </summary>
    public static EnemyTypeInfo GetInfo(EnemyType et) {
        if (et == EnemyType.None) {
            return null;
        }

        string s = Name(et);
        return GetInfo(s);

    }

    public static EnemyTypeInfo GetInfo(string s) {

        // Loads the prefab "Enemies/<name>" from Resources; returns null when no prefab exists at
        // that path.
        s = "Enemies/" + s;
        GameObject go = Resources.Load<GameObject>(s);

        if (go != null) {
            return go.GetComponent<EnemyTypeInfo>();
        }

        return null;
    }

    public Sprite GetDetailSprite() {
        Sprite sr = Resources.Load<Sprite>("Enemies/dialogue_" + spriteType);
        // Falls back to the shared "dialogue_other" sprite when no sprite exists for this
        // spriteType.
        if (sr == null) {
            return Resources.Load<Sprite>("Enemies/dialogue_other");

        }
        return sr;

    }

    public void Spot() {
        // The fact key uses the raw enum name, underscores kept, which Identified also reads; the
        // check keeps the fact from being added twice.
        if (!fgm.CurrentSave().HasFact("Identified_" + myType.ToString())) {
            fgm.CurrentSave().AddFact("Identified_" + myType.ToString());
        }
        Tooltip.Tattle(this);
    }

    public static bool Identified(EnemyType et) {
        return fgm.CurrentSave().HasFact("Identified_" + et.ToString());
    }

    public bool IsIdentified() {
        return Identified(myType);
    }

    public man MakeMan(int seed = -1) {
        // Any seed of 0 or more reseeds Unity's global Random, so the same seed gives the same
        // hair and skin picks; the default of -1 keeps the current random state.
        if (seed >= 0) {
            Random.InitState(seed);
        }

        HumanTypeInfo hti = HumanTypeInfo.GetInfo(humanType);
        man m = new man();
        m.vitality = vit;
        m.strength = str;
        m.speed = spd;
        m.range = rng;
        m.level = 1;
        m.baseArmor = def;
        // Each of these arrays needs at least one entry, because Random.Range(0, 0) returns 0 and
        // indexing an empty array throws.
        m.hairColor = hti.hairColors[Random.Range(0, hti.hairColors.Length)];
        m.skinColor = hti.skinColors[Random.Range(0, hti.skinColors.Length)];
        m.hairType = hti.hairTypes[Random.Range(0, hti.hairTypes.Length)];
        m.extraHeight = hti.extraHeight;
        m.overrideWeapon = weapon;

        Sprite[] sa = Resources.LoadAll<Sprite>("Enemies/Torso_" + myType.ToString());
        // Custom torso art is used only when at least two sprites load: the first is the front,
        // the second the back.
        if (sa != null && sa.Length > 1) {
            m.customFront = sa[0];
            m.customBack = sa[1];
        }

        m.GenerateRandom = false;
        m.name = Name(myType);
        m.powers = new ability[4];

        // Abilities go into the four power slots by position; an empty name leaves its slot null.
        for (int i = 0; i < abilities.Length; i++) {
            if (abilities[i].Length > 0) {
                m.powers[i] = ability.GetAbility(abilities[i]);
            }
        }
        m.mobName = mobName;
        return m;

    }
}
