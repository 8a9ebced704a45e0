/*
 * Shows one equipped item of the unit on the parent infoCard: the weapon, accessory or consumable,
 * chosen by type. A left click or the Item button plans using that item through player. While the
 * unit aims a "UseItem" power at this same item, anim2D plays, and a right click cancels a useitem
 * aim. Hovering sets the highlight border and reports this button to parent.smo.
 */
using UnityEngine;

public class itemButton : MonoBehaviour
{
    /// <summary>
    /// Chooses the slot UpdateVisuals reads. none and all match no case, so be keeps its previous
    /// value.
    /// </summary>
    public itemType type;
    public battleEquipable be;
    public SpriteRenderer art;
    public TextMesh text;
    public Sprite highlight;
    Sprite reg;
    anim2D anim;

    infoCard parent;
    SpriteRenderer border;

    unit prevUnit;

    /// <summary>
    /// True when the card's unit aims the power named "UseItem" and that power's ToUse is this
    /// button's be.
    /// </summary>
    bool aiming;

    BoxCollider2D col;

    // Start is called before the first frame update
    void Start()
    {
        border = GetComponent<SpriteRenderer>();
        parent = transform.parent.GetComponent<infoCard>();
        text.gameObject.SetActive(false);
        anim = GetComponent<anim2D>();
        reg = border.sprite;
        col = GetComponent<BoxCollider2D>();

    }

    // Update is called once per frame
    void Update()
    {

        if (parent == null)
        {
            aiming = false;
        }
        else if (parent.u == null)
        {
            aiming = false;
        }
        else if (parent.u.aimingPower == null)
        {
            aiming = false;
        }
        else
        {
            // The name is checked first, so the cast to useitem only runs for the power named
            // "UseItem".
            aiming = (parent.u.aimingPower.name == "UseItem") && (((useitem)parent.u.aimingPower).ToUse()==be);
        }

        // Refreshes every frame while the card has a unit, since its items can change while it
        // uses no power (a steal), and once when the card loses its unit; prevUnit holds the unit
        // last refreshed.
        if ((parent.u != prevUnit) || (parent.u != null))
        {
            prevUnit = parent.u;
            UpdateVisuals();
        }

        if (aiming)
        {
            anim.enabled = true;
        }
        else
        {
            anim.enabled = false;
        }

        // The Item button uses this item wherever the mouse is, unless it is already being aimed.
        if (FInput.GetButtonDown("Item"))
        {
            if (!aiming && be!=null)
            {
                UseThis();
            }
        }

        if (be!=null && col.OverlapPoint(uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition)))
        {
            if (!aiming)
            {
                border.sprite = highlight;
            }
            parent.smo.itemMouseOver = this;
            if (FInput.GetMouseButtonDown(0))
            {
                if (!aiming)
                {
                    UseThis();
                }
            }
        }
        else
        {
            if (!aiming)
            {
                border.sprite = null;
            }
        }
        //Canceling
        if (parent.u != null)
        {
            if (FInput.GetMouseButtonDown(1))
            {
                if (parent.u.aimingPower != null)
                {
                    // Only useitem aims are cancelled; aims of other powers are left alone.
                    if (parent.u.aimingPower is useitem)
                    {
                        parent.u.CancelAim();
                        parent.u.aimingPower = null;
                    }
                }
            }
        }
        //Done canceling.
    }
    /// <summary>
    /// The sprite key is the item name in lower case with spaces removed; for example, "Iron Sword"
    /// becomes "ironsword".
    /// </summary>
    void UpdateVisuals()
    {
        if (parent.u == null)
        {
            be = null;
        }
        else switch (type)
        {
            case itemType.weapon:
                be = parent.u.currentWeapon;
                break;
            case itemType.accessory:
                be = parent.u.currentAccessory;
                break;
            case itemType.consumable:
                be = parent.u.currentConsumable;
                break;
        }
        if (be != null)
        {
            string itemName = be.name;
            itemName = itemName.ToLower();
            itemName = itemName.Replace(" ", string.Empty);
            art.sprite = item.FindItemSprite(itemName);
            border.enabled = true;
        }
        else
        {
            art.sprite = null;
            border.enabled = false;
        }
        
    }
    /// <summary>
    /// Unusable items return without planning. be must be non-null here, which both callers check
    /// first.
    /// </summary>
    public void UseThis()
    {
        if (!be.usable)
        {
            return;
        }
        player.inst.PlanUseItem(be);
    }
    public enum itemType
    {
        weapon, accessory, consumable, none, all
    }
}
