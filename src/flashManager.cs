/*
 * Runs sprite hit-flashes as coroutines on one instance that must share its GameObject with fgm.
 * StartFlash pulses a sprite to the allWhite material and white colour, then restores it.
 * StartVisFlash blinks a sprite by toggling its renderer. Both step their timers with unit.dt and
 * stop once the sprite is destroyed.
 */
using UnityEngine;
using System.Collections;

public class flashManager : MonoBehaviour {
    public Material allWhite;
    public Material spriteDefault;
    public static flashManager inst;

    /// <summary>
    /// Without fgm on this object, the component deactivates itself and leaves inst unset, so
    /// StartFlash returns early.
    /// </summary>
    void Awake()
    {
        if (GetComponent<fgm>() == null)
        {
            gameObject.SetActive(false);
            return;
        }
        inst = this;
    }
    /// <summary>
    /// Skips translucent sprites and sprites already showing allWhite. Otherwise a second flash
    /// would take the white colour as the one to restore.
    /// </summary>
    public static void StartFlash(SpriteRenderer host, int numFlashes = 1, float flashTime = 0.05f, float flashOffTime = 0.05f)
    {
		if(host.color.a < 1){ return; }
        if(inst == null) { return; }
        if (host.material != inst.allWhite)
        {
            inst.StartCoroutine(inst.FlashRoutine(host, numFlashes, host.color, flashTime, flashOffTime));
        }
    }
    /// <summary>
    /// Unlike StartFlash, this checks neither inst nor alpha.
    /// </summary>
    public static void StartVisFlash(SpriteRenderer host, int numFlashes = 1, float flashTime = 0.05f, float flashOffTime = 0.05f)
    {
        if (host.material != inst.allWhite)
        {
            inst.StartCoroutine(inst.VisFlashRoutine(host, numFlashes, flashTime, flashOffTime));
        }
    }
    /// <summary>
    /// Shows white for flashTime, then the default material for flashOffTime, counting one flash
    /// per return to normal. Colour is forced to white only when the sprite was not already white.
    /// The sprite always ends on spriteDefault, whatever material it had before.
    /// </summary>
    public IEnumerator FlashRoutine(SpriteRenderer host, int numFlashes, Color resetColor, float flashTime, float flashOffTime)
    {
        if (host == null) { yield break; }
        Material mat = spriteDefault;
        if (host.color.a < 0.5f) { yield break; }

        host.material = allWhite;
        bool colorChange = true;
        if (host.color == Color.white)
        {
            colorChange = false;
        }
        float timer = flashTime;
        bool on = true;
        yield return true;

        while (numFlashes > 0)
        {
            if (host == null) { yield break; }
            timer -= unit.dt();
            if (timer <= 0)
            {
                on = !on;
                if (on == true)
                {
                    host.material = allWhite;
                    timer = flashTime;
                    if (colorChange)
                    {
                        host.color = Color.white;
                    }
                }
                else
                {
                    host.material = mat;
                    numFlashes--;
                    timer = flashOffTime;
                    if (colorChange)
                    {
                        host.color = resetColor;
                    }
                }
            }
            yield return true;
        }
        if (host == null) { yield break; }
        host.material = mat;
        if (colorChange)
        {
            host.color = resetColor;
        }
        host.material = spriteDefault;
        yield break;
    }

    /// <summary>
    /// Starts with the timer at 0, so the first frame hides the sprite for flashTime. It then shows
    /// it for flashOffTime, counting each reappearance, and always ends visible.
    /// </summary>
    public IEnumerator VisFlashRoutine(SpriteRenderer host, int numFlashes, float flashTime, float flashOffTime)
    {
        if (host == null) { yield break; }
        float timer = 0;
        bool on = false;
        yield return true;

        while (numFlashes > 0)
        {
            if (host == null) { yield break; }
            timer -= unit.dt();
            if (timer <= 0)
            {
                on = !on;
                if (on == true)
                {
                    host.enabled = false;
                    timer = flashTime;
                }
                else
                {
                    host.enabled = true;
                    numFlashes--;
                    timer = flashOffTime;
                }
            }
            yield return true;
        }
        if (host == null) { yield break; }
        host.enabled = true;
        yield break;
    }
}
