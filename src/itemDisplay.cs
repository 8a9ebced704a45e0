/*
 * Shows an item's name, image, description, type label, type icons and an optional price. SetItem
 * fills the cached name, imageFilename and description from an item, or clears everything for
 * null, and Refresh reapplies holding. With longDescriptorBox set, Update types the long
 * description one character per frame, wraps it at width, and fades a background in while a name
 * is shown. MouseOver and RightClick test the mouse against this object's collider through the
 * caravan menu camera.
 */
using UnityEngine;

public class itemDisplay : MonoBehaviour
{
    public item holding;
    /// <summary>
    /// Cached text that SetItem and Refresh push to the meshes.
    /// </summary>
    string name = string.Empty;
    string imageFilename = string.Empty;
    string description = string.Empty;

    Sprite image;

    public TextMesh nameMesh;
    public TextMesh descMesh;
    public SpriteRenderer imageRend;
    public SpriteRenderer boxRend;

    public characterCard belongTo;

    public float width = 100;

    public SpriteRenderer highlight;

    public manDrawer currentEquipper;

    //For ItemGet and other such big-text stuff.
    public bool longDescriptorBox;
    /// <summary>
    /// Index of the next character Update types; reset to 0 when the long description changes or
    /// the item is cleared.
    /// </summary>
    int k;
    /// <summary>
    /// Lets repeated SetItem calls with the same long description, such as from Refresh, keep
    /// typing where it left off.
    /// </summary>
    string prevDesc = string.Empty;
    public SpriteRenderer typeIcon;
    public Sprite wepSprite;
    public Sprite accSprite;
    public Sprite conSprite;
    public SpriteRenderer bigDescriptorBG;
    /// <summary>
    /// Current background alpha, clamped to between 0 and maxBGAlpha.
    /// </summary>
    float ldba;
    public float maxBGAlpha = 1;

    public TextMesh silver;
    public GameObject silverIcon;

    public TextMesh typeText;

    public SpriteRenderer toolTypeSprite;

    public static itemDisplay inst;

    // Start is called before the first frame update
    void Start()
    {
        inst = this;
        Refresh();
        descMesh.text = string.Empty;
    }
    /// <summary>
    /// A cost of -1 shows no price; any cost of 0 or more is shown, so 0 appears as "0".
    /// </summary>
    public void SetItem(item i, partyMember owner = null, int cost = -1)
    {
        if (i == null)
        {
            holding = null;
            name = string.Empty;
            imageFilename = string.Empty;
            description = string.Empty;
            descMesh.text = string.Empty;
            image = null;
            boxRend.enabled = false;
            if (toolTypeSprite!=null)
            {
                toolTypeSprite.sprite = null;
            }
            // Clearing resets typing, and descMesh is already emptied above.
            k = 0;
            if (typeText != null)
            {
                typeText.text = string.Empty;
            }
            if (typeIcon!=null)
            {
                typeIcon.enabled = false;
            }
            if (silverIcon != null)
            {
                silverIcon.SetActive(false);
            }
            if (silver!=null)
            {
                silver.text = string.Empty;
            }
        }
        else
        {
            holding = i;
            name = i.name;
            imageFilename = i.spriteFilename;
            description = i.description;

            if (i is battleWeapon)
            {
                battleWeapon bi = (battleWeapon)i;
                Sprite s = bi.Icon();
                if (toolTypeSprite!=null)
                {
                    toolTypeSprite.sprite = s;
                }
            }
            else
            {
                if (toolTypeSprite != null)
                {
                    toolTypeSprite.sprite = null;
                }
            }

            if (longDescriptorBox)
            {
                description = i.longDescription;
                // Only a changed long description restarts typing.
                if (description!=prevDesc)
                {
                    k = 0;
                    descMesh.text = string.Empty;
                    prevDesc = description;
                }
            }

            boxRend.enabled = true;

            if (typeText != null)
            {
                if (holding is battleWeapon)
                {
                    // The label includes the weapon type, as "Weapon (" + wepType + ")".
                    typeText.text = "Weapon (" + ((battleWeapon)holding).wepType + ")";
                }
                else if (holding is battleAccessory)
                {
                    typeText.text = "Accessory";
                }
                else if (holding is battleConsumable)
                {
                    typeText.text = "Consumable";
                }
                else if (holding is keyItem)
                {
                    typeText.text = "Key Item";
                }
                else
                {
                    typeText.text = string.Empty;
                }
            }
            if (typeIcon!=null)
            {
                typeIcon.enabled = true;
                // These compare exact types, so subclasses match none of them. With no match,
                // typeIcon keeps its previous sprite.
                if (holding.GetType() == typeof(weapon))
                {
                    typeIcon.sprite = wepSprite;
                }
                if (holding.GetType() == typeof(accessory))
                {
                    typeIcon.sprite = accSprite;
                }
                if (holding.GetType() == typeof(consumable))
                {
                    typeIcon.sprite = conSprite;
                }
            }

            if (silverIcon != null)
            {
                silverIcon.SetActive(true);
            }
            if (silver != null)
            {
                silver.text = string.Empty;
                if (cost>-1)
                {
                    silver.text = cost + string.Empty;
                }
            }

        }

        nameMesh.text = name;
        // In long mode, descMesh is left for Update to type.
        if (!longDescriptorBox)
        {
            descMesh.text = description;
        }
        // The image path is "items/" followed by the cached filename.
        image = Resources.Load<Sprite>("items/" + imageFilename);
        imageRend.sprite = image;
    }
    /// <summary>
    /// SetItem(holding) runs with the default cost of -1, so any shown price is cleared. The lines
    /// after the branch then write the cached fields again.
    /// </summary>
    public void Refresh()
    {
        if (holding!=null)
        {
            SetItem(holding);
        }
        else
        {
            nameMesh.text = string.Empty;
            descMesh.text = string.Empty;
            image = null;
            imageRend.sprite = null;
            if (typeIcon!=null)
            {
                typeIcon.enabled = false;
            }
        }
        nameMesh.text = name;
        if (!longDescriptorBox)
        {
            descMesh.text = description;
        }
        image = Resources.Load<Sprite>("items/" + imageFilename);
        imageRend.sprite = image;
    }

    // Update is called once per frame
    void Update()
    {
        // The box shows only while an image is set and its renderer is enabled. This runs each
        // frame and overrides what SetItem set.
        if( ((imageRend.sprite != null) && (imageRend.enabled)))
        {
            boxRend.enabled = true;
        }
        else
        {
            boxRend.enabled = false;
        }

        if (longDescriptorBox)
        {
            if (k<description.Length)
            {
                // Adds one character per frame.
                descMesh.text = descMesh.text + description.ToCharArray()[k];
                k++;
                // On overflow, the last space becomes a newline; for example, "the red sword"
                // becomes "the red\nsword".
                if (descMesh.GetComponent<Renderer>().bounds.size.x>width)
                {
                    for (int m = (descMesh.text.Length - 1); m >= 0; m--)
                    {
                        if (descMesh.text.ToCharArray()[m] == ' ')
                        {
                            descMesh.text = descMesh.text.Substring(0, m) + '\n' + descMesh.text.Substring(m + 1, descMesh.text.Length - (m + 1));
                            break;
                        }
                    }
                }
            }
            
        }

        if ((longDescriptorBox)&&(bigDescriptorBG!=null))
        {
            // An empty name means nothing is shown, so the background fades out at 4 per second.
            if (name == string.Empty)
            {
                ldba -= Time.deltaTime * 4;
            }
            else
            {
                ldba += Time.deltaTime * 4;
            }
            if (ldba < 0)
            {
                ldba = 0;
            }
            if (ldba > maxBGAlpha)
            {
                ldba = maxBGAlpha;
            }
            tools.SetAlpha(bigDescriptorBG, ldba);
        }
    }
    public bool MouseOver()
    {
        if (holding != null)
        {
            if (GetComponent<Collider2D>().OverlapPoint(caravanMenu.inst.caravanCam.ScreenToWorldPoint(FInput.mousePosition)))
            {
                return true;
            }
        }
        return false;
    }
    public bool RightClick()
    {
        // A right click or fgm.DoubleClick counts only while hovering an item held by this
        // display.
        return (MouseOver() && ((FInput.GetMouseButtonDown(1)) || (fgm.DoubleClick())));
    }
}
