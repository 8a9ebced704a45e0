/*
 * Shows an action button for the selected unit's first power while that unit has spending left and
 * the power is off cooldown, using the charge sprite for code 0, the shoot sprite for code 2 and
 * hiding it for any other code. Releasing the left mouse over the visible button sets the static
 * pressed flag, which each Update clears first.
 */
using UnityEngine;

public class chargeButton : MonoBehaviour
{
    /// <summary>
    /// Because it is cleared at the top of every Update, it stays true only until this component's
    /// next Update.
    /// </summary>
    public static bool pressed;

    public Sprite charge;
    public Sprite shoot;

    private SpriteRenderer child;
    // Use this for initialization
    void Start()
    {
        // The icon is a separate sprite object parented here on the same layer, one unit further
        // along local z.
        child = spriteRef.GetSpriteObject("chargeButtonSR").GetComponent<SpriteRenderer>();
        child.gameObject.layer = gameObject.layer;
        child.transform.parent = transform;
        child.transform.localPosition = new Vector3(0, 0, 1);
    }

    // Update is called once per frame
    void Update()
    {
        pressed = false;

        if (player.inst.selected != null && player.inst.selected.spendingLeft > 0 && player.inst.selected.powers[0].cooldownLeft <= 0)
        {
            GetComponent<Renderer>().enabled = true;
            if (player.inst.selected.powers[0].code == 0)
            {
                child.sprite = charge;

            }
            else if (player.inst.selected.powers[0].code == 2)
            {
                child.sprite = shoot;

            }
            else
            {
                GetComponent<Renderer>().enabled = false;
            }

            if (GetComponent<Renderer>().enabled)
                DoUpdate();
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
        }

        // The icon is shown or hidden together with the button background.
        child.GetComponent<Renderer>().enabled = GetComponent<Renderer>().enabled;
    }

    void DoUpdate()
    {
        Input.simulateMouseWithTouches = true;
        
        Vector2 mousePos = (Vector2)uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition);
        if (GetComponent<Collider2D>().OverlapPoint(mousePos))
        {

            // Marks the pointer as over the GUI while it is over the button.
            uiCam.overlapGUI = true;

            if (FInput.GetMouseButtonUp(0))
            {
                pressed = true;
                Debug.Log(2);
            }
        }
    }
}
