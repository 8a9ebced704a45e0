/*
 * Base class for items equipped in battle, serialized to XML together with the three subclass
 * kinds named in its XmlInclude attributes. Subclasses customise behaviour by overriding the empty
 * virtual hooks: damage modifiers, phase and aiming callbacks, use, and ability adjustments. At
 * runtime an item links to the unit carrying it through self, which supplies cooldown and the
 * owning man. It links to the useitem aiming it through user, which supplies the target position
 * and reticle; both links are excluded from XML. The caravan uses the just-added flag and the
 * represented count to track items gained during a level.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
[XmlInclude(typeof(battleWeapon))]
[XmlInclude(typeof(battleAccessory))]
[XmlInclude(typeof(battleConsumable))]
public class battleEquipable : equipable
{
    public bool usable;

    public bool noMoveAfterCast = true;
    public bool noMoveDuringCast = true;
    
    public bool canUseAbilityAfterward;
    public bool expendsMove = true;

    public bool directional = false;
    [NonSerialized]
    private man _selfMan = null;

    protected int _vitality = 0;
    protected int _strength = 0;
    protected int _speed = 0;
    protected int _range = 0;
    protected int _armor = 0;

    [NonSerialized]
    [XmlIgnore]
    public useitem user = null;

    public bool moveAfterUse = false;
    [XmlIgnore]
    public unit self = null;

    /// <summary>
    /// Reads and writes the aim position held by the current useitem; with no user it reads as
    /// Vector2.zero and writes are ignored.
    /// </summary>
    public Vector2 targetPos
    {
        get
        {
            if(user == null)
            {
                return Vector2.zero;
            }
            return user.clickPos;
        }
        set
        {
            if(user != null)
            {
                user.clickPos = value;
            }
        }
    }

    public Vector2 clickPos
    {
        get { return targetPos; }
        set { targetPos = value; }
    }
    /// <summary>
    /// Prefers the carrying unit's man; the stored value is used only while self is null.
    /// </summary>
    [XmlIgnore]
    public man selfMan
    {
        get
        {
            if(self != null)
            {
                return self.repMan;
            }
            return _selfMan;
        }
        set
        {
            _selfMan = value;
        }
    }

    protected GameObject reticle
    {
        get
        {
            if(user == null)
            {
                return null;
            }
            return user.reticle;
        }
    }

    /// <summary>
    /// Forwards to the useitem's reticle, and does nothing when no useitem is set.
    /// </summary>
    protected void SetReticle(int i, float radius = 0, int numDots = 0)
    {
        if(user != null)
        {
            user.SetReticle(i, radius, numDots);
        }
    }

    public bool Disabled()
    {
        return Cooldown() > 0;
    }

    /// <summary>
    /// Cooldown comes from the carrying unit; an item with no unit has 0 and is never Disabled.
    /// </summary>
    public int Cooldown()
    {
        if(self == null)
        {
            return 0;
        }

        return self.EquipmentCooldown(this);
    }

    /// <summary>
    /// Damage passes through unchanged unless a subclass alters it when its owner deals or takes a
    /// hit.
    /// </summary>
    public virtual int DealingDamage(int dmg, unit owner, unit defender)
    {
        return dmg;
    }

    public virtual int ReceivingDamage(int dmg, unit owner, unit attacker)
    {
        return dmg;
    }

    public virtual void Refresh()
    {

    }

    public virtual void Initialize(unit owner)
    {

    }

    public virtual void PlanningPhase()
    {

    }

    public virtual void ActingPhase()
    {

    }

    /// <summary>
    /// Set for items gained during the current level; caravan.Defeat removes flagged items and
    /// caravan.Victory clears the flag.
    /// </summary>
    bool justAdded = false;
    public void SetJustAdded(bool b)
    {
        justAdded = b;
    }
    public bool WasJustAdded()
    {
        return justAdded;
    }

    /// <summary>
    /// Count shown for this entry in the inventory; it stays 1 unless set otherwise.
    /// </summary>
    private int numberRepresentingInInventory = 1;
    public int GetNumberRepresenting()
    {
        return numberRepresentingInInventory;
    }
    public void SetNumberRepresenting(int num)
    {
        numberRepresentingInInventory = num;
    }

    public battleEquipable()
    {
        moveAfterUse = false;
    }
    public virtual void OnUnstealth()
    {

    }
    public virtual void Use()
    {

    }

    public void CancelAim()
    {
        _CancelAim();
    }
    protected virtual void _CancelAim()
    {

    }

    /// <summary>
    /// Looks the sprite up by the runtime class name rather than by spriteFilename.
    /// </summary>
    public Sprite GetSprite()
    {
        return item.FindItemSprite(this.GetType().ToString());
    }

    /// <summary>
    /// Stores the useitem first so the subclass hook can read targetPos and reticle from it.
    /// </summary>
    public virtual void AimUpdate(useitem parentUse)
    {
        user = parentUse;
        AimUpdateChild();
    }

    public virtual void AimUpdateChild()
    {

    }

    public virtual void ActUpdate()
    {

    }

    /// <summary>
    /// Creates the useitem for a unit, pointing its sprite at items/&lt;spriteFilename&gt;. toUse
    /// selects the slot kind: 0 for weapons, 1 for accessories and 2 for anything else.
    /// AdjustUseParameters lets a subclass tweak the result.
    /// </summary>
    public useitem MakeUse(unit parent)
    {
        useitem ret = new useitem();
        ret.parent = parent;
        ret.overrideSpriteFilePath = "items/" + spriteFilename;
        ret.DoReset();

        if(this is battleWeapon)
        {
            ret.toUse = 0;
        }
        else if (this is battleAccessory)
        {
            ret.toUse = 1;
        }
        else
        {
            ret.toUse = 2;
        }

        AdjustUseParameters(ret);
        return ret;
    }

    protected virtual void AdjustUseParameters(useitem ui)
    {

    }

    /// <summary>
    /// Plain getters for the protected stats; the ability argument is ignored here, and
    /// battleWeapon's overrides use it to apply stats only to matching abilities.
    /// </summary>
    public virtual int Armor(ability a = null)
    {
        return _armor;
    }

    public virtual int Vitality(ability a = null)
    {
        return _vitality;
    }

    public virtual int Strength(ability a = null)
    {
        return _strength;
    }

    public virtual int Speed(ability a = null)
    {
        return _speed;
    }

    public virtual int Range(ability a = null)
    {
        return _range;
    }

    /// <summary>
    /// A null ability is ignored. A weapon adjusts the ability only when the ability accepts it as
    /// a tool, while other kinds always adjust it.
    /// </summary>
    public void AdjustAbilityStats(ability a)
    {
        if(a == null)
        {
            return;
        }

        if(this is battleWeapon)
        {
            if(a.CanUseTool((battleWeapon)this))
            {
                _AdjustAbilityStats(a);
            }
        }
        else
        {
            _AdjustAbilityStats(a);
        }
    }
    protected virtual void _AdjustAbilityStats(ability a)
    {

    }

    /// <summary>
    /// A subclass override wins. Otherwise a prefab named after the runtime type, such as
    /// items/InBattleVisuals/OnBody_Object/propellos, is loaded from Resources and an instance is
    /// created; the result is null if neither exists.
    /// </summary>
    public GameObject Make_InBattleEquipment()
    {
        GameObject ret = Override_Make_InBattleEquipment();

        if(ret != null)
        {
            return ret;
        }

        string s = "items/InBattleVisuals/OnBody_Object/" + this.GetType().ToString();

        ret = Resources.Load<GameObject>(s);
        if(ret != null)
        {
            return tools.CreateFromResources(s);
        }

        return null;
    }

    protected virtual GameObject Override_Make_InBattleEquipment()
    {
        return null;
    }
        



    /// <summary>
    /// Forwards to the overridable hook with the write flag unchanged; the base hook does nothing.
    /// </summary>
    public void UseItemExtraSerialization(useitem user, QuickSerializedEntity qse, bool write)
    {
        _UseItemExtraSerialization(user, qse, write);
    }
    protected virtual void _UseItemExtraSerialization(useitem user, QuickSerializedEntity qse, bool write)
    {
        
    }
}
