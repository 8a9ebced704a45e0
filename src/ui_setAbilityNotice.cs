/*
 * Fades a notice sprite in to 0.75 alpha while a unit is selected, showing ab while the unit aims
 * a power and res otherwise, and fades it out when nothing is selected. Alpha changes at 4 per
 * second, so a full fade takes about 0.19 seconds.
 */
using UnityEngine;

public class ui_setAbilityNotice : MonoBehaviour
{
    float a = 0;

    SpriteRenderer sr;

    public Sprite ab;
    public Sprite res;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        tools.SetAlpha(sr, a);
    }

    // Update is called once per frame
    void Update()
    {
        if(player.inst == null) { return; }

        unit selected = player.inst.selected;

        if (selected != null && selected.aimingPower != null)
        {
            sr.sprite = ab;
            a += Time.deltaTime * 4;
            if (a > 0.75f)
            {
                a = 0.75f;
            }
        }
        else if (selected != null)
        {
            a += Time.deltaTime * 4;
            sr.sprite = res;
            if (a > 0.75f)
            {
                a = 0.75f;
            }
        }
        else
        {
            // The sprite is left unchanged while fading out, so the last one shown is the one that
            // fades.
            a -= Time.deltaTime * 4;
            if (a < 0)
            {
                a = 0;
            }
        }
    }

    /// <summary>
    /// Alpha is applied in LateUpdate, after every Update has run for the frame.
    /// </summary>
    private void LateUpdate()
    {
        tools.SetAlpha(sr, a);
    }
}
