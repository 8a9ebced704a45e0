using UnityEngine;

/// <summary>
/// Shows a spinning sprite on a unit that scales with the unit's damage buildup, and hides it when
/// there is no parent or the buildup is 0 or less.
/// </summary>
public class DamageBuildupEffect : MonoBehaviour
{
    public SpriteRenderer sr;
    spinInPlace spinner;
    [HideInInspector]
    public unit parent;

    void Awake()
    {
        spinner = sr.GetComponent<spinInPlace>();
    }

    // Update is called once per frame
    void Update()
    {
        if (parent == null || parent.dmg_buildup <= 0)
        {
            sr.enabled = false;
            return;
        }
        sr.enabled = true;
        spinner.enabled = true;
        // Buildup is normalised over 100 and clamped to 0–1. For example, a buildup of 50 gives t
        // = 0.5: a spin of 1800, an alpha argument of 1, and a scale of 0.575.
        float t = parent.dmg_buildup;
        t /= 100f;
        t = Mathf.Clamp01(t);
        spinner.speed = 1200f + 1200f * t;
        tools.SetAlpha(sr, t * 2f);
        transform.localScale = Vector3.one * (1f - t*.85f);
    }
}
