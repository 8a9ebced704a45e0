/*
 * Shows a tooltip for a totem power while the mouse is over an ability button or a timed battle
 * effect. It stays off if the "Totem Tooltip" preference is 0 or the ability cast tooltip is
 * showing. One coroutine polls every frame and resolves the hovered object to a TotemPower. It
 * then fills the icon, texts and use count through SetPower and fades the background in. An inner
 * loop holds the tooltip while the same source stays hovered or an ability is being dragged,
 * refreshing the countdown and dimming the panel when the mouse is over it.
 * GetTotemPowerFromButton and the fallback path set the two cached source fields that SetPower
 * reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_TotemCastInfo : MonoBehaviour
{
    public TextMesh timestamp;
    public SpriteRenderer icon;
    public readOut nameTex;
    public readOut descriptionTex;
    public TextMesh usesPerBattle;
    public SpriteRenderer bg;

    /// <summary>
    /// Set by GetTotemPowerFromButton when the hovered button's parent carries an AbbolAbility;
    /// SetPower reads it for the use count.
    /// </summary>
    private AbbolAbility abbolAbilityButton;
    /// <summary>
    /// The effect whose power is shown; when not null, SetPower shows its remaining time and the
    /// inner loop keeps refreshing it.
    /// </summary>
    private TimedBattleEffect timedBattleEffect;

    void OnEnable()
    {
        // Stops any earlier run so only one polling loop drives the panel after re-enabling.
        StopAllCoroutines();
        StartCoroutine(Rtn());
        tools.SetAlpha(bg, 0f);
    }

    IEnumerator Rtn()
    {
        TotemPower tp = null;
        float alpha = 0f;

        tools.SetAlpha(bg, 0);

        while (true)
        {
            yield return 1;
            // Fades toward the target chosen on the previous pass; the reset below makes the panel
            // fade out on any frame where nothing is found.
            tools.MoveAlphaTo(bg, alpha, Time.deltaTime * 3f);

            alpha = 0f;

            if (PlayerPrefs.GetInt("Totem Tooltip", 1) == 1) // so we can disable the totem tooltip
            {
                if (menuButton.Hovering() || TimedBattleEffect.currentMouseOver != null)
                {
                    if (UI_AbilityCastInfo.CurrentlyShowing == false)
                    {

                        unit u = player.inst.selected;
                        menuButton mb = menuButton.CurrentMouseOver();

                        // This call also clears both cached source fields, so an effect or ability
                        // from an earlier hover is not shown again.
                        tp = GetTotemPowerFromButton(mb);

                        bool mouseOver = false;
                        // Falls back to the effect under the mouse only when the hovered button
                        // gave no power and that effect is active.
                        if ((tp == null) && TimedBattleEffect.currentMouseOver != null && TimedBattleEffect.currentMouseOver.gameObject.activeInHierarchy)
                        {
                            mouseOver = true;
                            tp = TotemPower.GetTotemPower(TimedBattleEffect.currentMouseOver.power);
                            timedBattleEffect = TimedBattleEffect.currentMouseOver;
                        }

                        if (tp != null)
                        {
                            SetPower(tp, tp.powerName);
                            alpha = 150f / 255f;

                            bool bb = false;
                            // Stays while the effect or button that opened the tooltip is still
                            // the one hovered, or while a drag (bb) is in progress, so the tooltip
                            // holds during a drag.
                            while (mouseOver && timedBattleEffect == TimedBattleEffect.currentMouseOver || (!mouseOver && menuButton.CurrentMouseOver() == mb) || bb)
                            {

                                // Leaves when no active effect is under the mouse and nothing is
                                // dragged; the outer loop then looks up the hover again on the
                                // next frame.
                                if ((TimedBattleEffect.currentMouseOver == null || !TimedBattleEffect.currentMouseOver.gameObject.activeInHierarchy) && (!bb))
                                {
                                    break;
                                }

                                tools.MoveAlphaTo(bg, alpha, Time.deltaTime * 3f);
                                yield return 1;

                                // Dims to 0.1 while the mouse is over the panel itself so what
                                // lies under it stays visible; otherwise 100/255.
                                if (bg.GetComponent<Collider2D>().OverlapPoint(uiCam.GetMousePosition()))
                                {
                                    alpha = 0.1f;
                                }
                                else
                                {
                                    alpha = 100f / 255f;
                                }
                                if (timedBattleEffect != null)
                                {
                                    timestamp.text = timedBattleEffect.time.ToString("F1");
                                }

                                if (AbbolAbilityPlacer.dragged != null)
                                {
                                    bb = true;
                                }
                                else
                                {
                                    bb = false;
                                }

                            }
                        }

                    }
                }
            }
        }
    }

    void SetPower(TotemPower tp, string name)
    {
        // The icon is loaded from Resources by the lower-cased power name.
        icon.sprite = Resources.Load<Sprite>("Totem Powers/" + name.ToLower());
        nameTex.SetText(name);
        descriptionTex.SetText(tp.description);

        if (timedBattleEffect == null)
        {
            timestamp.gameObject.SetActive(false);
        }
        else
        {
            timestamp.gameObject.SetActive(true);
            timestamp.text = timedBattleEffect.time.ToString("F1");
        }

        // Prefers the ability from the button, otherwise the effect's parent ability. E.g.
        // totalUses 3 and usesSoFar 1 show "2/3".
        AbbolAbility abb = abbolAbilityButton;
        if (abb == null && (timedBattleEffect != null))
        {
            abb = timedBattleEffect.parent;
        }

        if (abb != null)
        {
            usesPerBattle.text = "" + (abb.totalUses - abb.usesSoFar).ToString() + "/" + abb.totalUses;
            usesPerBattle.gameObject.SetActive(true);
        }
        else
        {
            usesPerBattle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Search order is a TimedBattleEffect on the button, then on its grandparent, then an
    /// AbbolAbility on its parent; returns null if the button is null or none match.
    /// </summary>
    private TotemPower GetTotemPowerFromButton(menuButton mb)
    {
        abbolAbilityButton = null;
        timedBattleEffect = null;

        if (mb == null)
        {
            return null;
        }

        TimedBattleEffect tbe = mb.GetComponent<TimedBattleEffect>();

        if ((tbe == null) && mb.transform.parent != null && (mb.transform.parent.parent != null))
        {
            tbe = mb.transform.parent.parent.GetComponent<TimedBattleEffect>();
        }
        if (tbe != null)
        {
            timedBattleEffect = tbe;
            return TotemPower.GetTotemPower(tbe.power);
        }
        if (mb.transform.parent != null)
        {
            AbbolAbility ability = mb.transform.parent.GetComponent<AbbolAbility>();
            if (ability != null)
            {
                abbolAbilityButton = ability;
                return TotemPower.GetTotemPower(ability.power);
            }
        }

        return null;
    }


}
