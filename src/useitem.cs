/*
 * Hands the ability's behaviour to one of the caster's equipped items, picked by toUse: 0 is the
 * weapon, 1 the accessory and 2 the consumable. Aiming copies the item's direction and movement
 * flags onto the ability and then lets the item aim. Starting lets the item run its Use, and
 * acting forwards each update to the item.
 */
using UnityEngine;

[System.Serializable]
public class useitem : ability
{
    public int toUse;

    public useitem()
    {
        isHeal = true;
        _directional = false;
    }

    public battleEquipable ToUse()
    {
        switch (toUse)
        {
            case 0:
                return parent.currentWeapon;
            case 1:
                return parent.currentAccessory;
            case 2:
                return parent.currentConsumable;
        }
        // Any other toUse value selects no item.
        return null;
    }

    protected override Sprite _GetSprite()
    {
        if (ToUse() == null)
        {
            return null;
        }
        return ToUse().GetSprite();
    }
    protected override void ExtraSerialization(QuickSerializedEntity qse, bool write)
    {
        // toUse is read or written in slot 9 before the item is resolved. When reading, the
        // item-specific data is therefore handled by the restored slot's item.
        toUse = qse.Int(9, write, toUse);
        if (ToUse() != null)
        {
            ToUse().UseItemExtraSerialization(this, qse, write);
        }
    }

    protected override void _CancelAim()
    {
        if (reticle != null)
        {
            Destroy(reticle);
        }
        ToUse().CancelAim();
    }

    public override void Reset()
    {
        name = "Use Item";
        canUseAuto = false;
        isHeal = true;
        description = "Unit uses an interactable object.";
    }

    public override void StartAbility() {
        Analytics.currentRecording.otherEvents.Add("Item Used: " + ToUse().name + " by " + parent.repMan.name + ", Turn #" + manager.turnNumber);
        if (ToUse().moveAfterUse)
        {
            noMoveAfterCast = false;
        }
        Debug.Log("HEY");
        // Only consumables flagged destroyOnUse are marked used. The item gets this ability as its
        // user before Use runs.
        if (ToUse() is battleConsumable && ((battleConsumable)ToUse()).destroyOnUse) {
            ((battleConsumable)ToUse()).used = true;
        }
        ToUse().user = this;
        ToUse().Use();
    }

    public override void AimUpdate()
    {
        overrideSpriteFilePath = "items/" + ToUse().name.ToLower();
        _directional = ToUse().directional;
        expendsMove = ToUse().expendsMove;
        canUseAbilityAfterward = ToUse().canUseAbilityAfterward;
        noMoveAfterCast = ToUse().noMoveAfterCast;
        noMoveDuringCast = ToUse().noMoveDuringCast;
        // moveAfterUse overrides the item's noMoveAfterCast, so the unit can still move after
        // using the item.
        if (ToUse().moveAfterUse)
        {
            noMoveAfterCast = false;
        }

        ToUse().AimUpdate(this);
    }
    public override void ActUpdate()
    {
        if (ToUse() == null)
        {
            // Acting ends at once when the selected slot is empty.
            FinishActing();
            return;
        }
        ToUse().ActUpdate();
    }
}
