/*
 * Declares the three battle equipment kinds: weapons, accessories and consumables. The XmlInclude
 * lists let XmlSerializer read and write the concrete subclasses wherever a base type is declared.
 * battleWeapon adds a tool type that decides both its icon and whether its stat bonuses apply to a
 * given ability. battleConsumable adds usage flags and a drop hook.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Linq;

[Serializable]
[XmlInclude(typeof(longsword))]
[XmlInclude(typeof(earthshaker))]
[XmlInclude(typeof(longbow))]
[XmlInclude(typeof(trappersbow))]
[XmlInclude(typeof (forestbow))]
[XmlInclude(typeof(propellos))]
[XmlInclude(typeof(grapplinghook))]
[XmlInclude(typeof(donut))]
[XmlInclude(typeof(unwieldypike))]
[XmlInclude(typeof(gauntlet))]
[XmlInclude(typeof(crimsongauntlet))]
public class battleWeapon : battleEquipable
{
    public toolType wepType;

    public battleWeapon() : base()
    {
        wepType = toolType.sword;
    }

    public battleWeapon(battleWeapon be) : base()
    {
        wepType = be.wepType;
    }

    /// <summary>
    /// The icon file comes from the lowercased tool type name, so a sword loads
    /// abilityArt/weapons/wep_sword.
    /// </summary>
    public Sprite Icon()
    {
        string s = wepType.ToString();
        return Resources.Load<Sprite>("abilityArt/weapons/wep_" + s.ToLower());
    }

    /// <summary>
    /// Stat bonuses count only for abilities that list this tool type, except when the type is
    /// total, which always applies. A sword with _strength 3 gives 3 to an ability using swords, 0
    /// to one that does not, and 0 with no ability. Armor is not overridden, so it applies
    /// regardless of ability.
    /// </summary>
    public override int Vitality(ability a = null)
    {
        if (wepType == toolType.total)
        {
            return _vitality;
        }
        if(a == null)
        {
            return 0;
        }
        if(a.weapons != null && a.weapons.Contains(wepType))
        {
            return _vitality;
        }

        return 0;
    }

    public override int Strength(ability a = null)
    {
        if (wepType == toolType.total)
        {
            return _strength;
        }
        if (a == null)
        {
            return 0;
        }
        if (a.weapons != null && a.weapons.Contains(wepType))
        {
            return _strength;
        }

        return 0;
    }

    public override int Speed(ability a = null)
    {
        if (wepType == toolType.total)
        {
            return _speed;
        }
        if (a == null)
        {
            return 0;
        }
        if (a.weapons != null && a.weapons.Contains(wepType))
        {
            return _speed;
        }

        return 0;
    }

    public override int Range(ability a = null)
    {
        if (wepType == toolType.total)
        {
            return _range;
        }

        if (a == null)
        {
            return 0;
        }
        if (a.weapons != null && a.weapons.Contains(wepType))
        {
            return _range;
        }

        return 0;
    }
}

[Serializable]
[XmlInclude(typeof(flowercrest))]
[XmlInclude(typeof(stonependant))]
[XmlInclude(typeof(woodshield))]
[XmlInclude(typeof(crumbler))]
[XmlInclude(typeof(firecloak))]
[XmlInclude(typeof(cavalierboots))]
[XmlInclude(typeof(loversamulet))]
[XmlInclude(typeof(dancingshoes))]
[XmlInclude(typeof(torch))]
[XmlInclude(typeof(hikingboots))]
[XmlInclude(typeof(breastplate))]
[XmlInclude(typeof(direcloak))]
[XmlInclude(typeof(steeltoedboots))]
[XmlInclude(typeof(knockoutboots))]
[XmlInclude(typeof(shockwaveboots))]
public class battleAccessory : battleEquipable
{
    public battleAccessory() : base()
    {

    }
}

[Serializable]
[XmlInclude(typeof(cherrybomb))]
[XmlInclude(typeof(vulnerary))]
[XmlInclude(typeof(redflora))]
[XmlInclude(typeof(flaros))]
[XmlInclude(typeof(woolsprout))]
[XmlInclude(typeof(donut))]
[XmlInclude(typeof(trickdust))]
[XmlInclude(typeof(radiantflora))]
[XmlInclude(typeof(direpowder))]
public class battleConsumable : battleEquipable
{
    /// <summary>
    /// battleConsumable is not a UnityEngine.Object, so this static helper exposes
    /// Object.Instantiate to subclasses.
    /// </summary>
    protected static T Instantiate<T>(T original) where T : UnityEngine.Object { return UnityEngine.Object.Instantiate(original); }
    /// <summary>
    /// used starts false and destroyOnUse starts true.
    /// </summary>
    public bool used = false;

    public bool destroyOnUse = true;

    public battleConsumable() : base()
    {

    }

    public virtual void Drop()
    {

    }
}
