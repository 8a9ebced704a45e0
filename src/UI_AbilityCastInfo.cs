/*
 * Each frame, picks which ability to show: the selected unit's aimed ability, or the one hovered
 * in the party menu. It fills the abilityDisplay and text meshes from that ability and eases the
 * panel's alpha toward a target. The static CurrentlyShowing flag is cleared and set again on
 * every Update, so readers see this frame's answer once this Update has run. In party-menu mode
 * the static hovering_in_partyMenu, which this class only reads, is the sole input, and damage is
 * shown without adjustment and with no firing mode. The optional message box fades in only when
 * the aimed ability has a non-empty aiming message.
 */
using UnityEngine;

/// <summary>
/// UI for information about currently-aimed abilities (or the ones that would be cast if you fired).
/// </summary>
public class UI_AbilityCastInfo : MonoBehaviour
{
    public abilityDisplay display;
    public TextMesh actualDamageNumber;
    public TextMesh firingMode;

    /// <summary>
    /// Static, so with several instances it holds the value written by whichever one updated last.
    /// </summary>
    public static bool CurrentlyShowing = false;

    public SpriteRenderer bg;
    public bool partyMenu = false;

    public SpriteRenderer messageBG;
    TextMesh messageText;

    public static ability hovering_in_partyMenu = null;

    private void Awake()
    {
        tools.SetAlpha(bg, 0);
        // messageText is looked up only when messageBG exists, and every later use of it in Update
        // sits behind a messageBG check.
        if (messageBG != null)
        {
            messageText = messageBG.GetComponentInChildren<TextMesh>();
        }
        tools.SetAlpha(messageBG, 0);
    }

    private void OnEnable()
    {
        // Hides the panel again on each re-enable, so it fades in instead of appearing at full
        // opacity.
        tools.SetAlpha(bg, 0);
    }

    void Update()
    {
        if (partyMenu)
        {
            PartyMenuUpdate();
            return;
        }

        float alpha = 0;

        CurrentlyShowing = false;

        string mText = string.Empty;

        // The PlayerPrefs key defaults to 1, so the tooltip shows unless a different value has
        // been stored.
        if (PlayerPrefs.GetInt("Ability Tooltip", 1) == 1 && player.inst.selected != null)
        {
            unit selected = player.inst.selected;
            if (selected.aimingPower != null)
            {
                CurrentlyShowing = true;
                display.SetAbility(selected.aimingPower);
                // The aimed-ability panel aims for 0.35 alpha and drops to 0.1 while the mouse is
                // over the panel's collider. The party menu uses 1 instead.
                alpha = 0.35f;
                //coveredByMouse
                if (bg.GetComponent<Collider2D>().OverlapPoint(uiCam.GetMousePosition()))
                {
                    alpha = 0.1f;
                }

                int actualDamage = selected.aimingPower.damage;

                // The number shown is the base damage passed through ability.AdjustDamage. The
                // party-menu path skips this step.
                actualDamage = ability.AdjustDamage(actualDamage, selected.aimingPower);
                actualDamageNumber.text = actualDamage.ToString();
                firingMode.text = selected.aimingPower.fMode.ToString().ToUpper();

                if (messageBG != null && selected.aimingPower.aimingMessage != string.Empty)
                {
                    messageText.text = selected.aimingPower.aimingMessage;
                    mText = selected.aimingPower.aimingMessage;
                    tools.MoveAlphaTo(messageBG, alpha, Time.deltaTime);
                }
            }
        }

        // mText stays empty whenever no message was set this frame, including when the tooltip
        // setting is off or nothing is aimed, so the box fades out in all those cases.
        if (messageBG != null && mText == string.Empty)
        {
            tools.MoveAlphaTo(messageBG, 0, Time.deltaTime);
        }

        // The panel fades at three times the speed of the message box.
        tools.MoveAlphaTo(bg, alpha, Time.deltaTime * 3f);
    }

    void PartyMenuUpdate()
    {
        float alpha = 0;
        CurrentlyShowing = false;
        if (hovering_in_partyMenu != null)
        {
            CurrentlyShowing = true;
            display.SetAbility(hovering_in_partyMenu);
            alpha = 1f;
            //coveredByMouse
            if (bg.GetComponent<Collider2D>().OverlapPoint(uiCam.GetMousePosition()))
            {
                alpha = 0.1f;
            }

            int actualDamage = hovering_in_partyMenu.damage;
            actualDamageNumber.text = actualDamage.ToString();
            firingMode.text = string.Empty;

        }
        tools.MoveAlphaTo(bg, alpha, Time.deltaTime * 3f);
    }
}
