/*
 * Plays a reveal on the logo sprites each time the object is enabled. The sprites vanish, flash
 * random colours from flickerColors, then settle one by one to the first sprite's starting colour.
 * LittleFlicker replays a shorter version on demand.
 */
using System.Collections;
using UnityEngine;

public class TitleMenu_LogoAnimation : MonoBehaviour
{
    public SpriteRenderer[] sprites;
    public Color[] flickerColors;

    public static TitleMenu_LogoAnimation inst;

    void Awake()
    {
        inst = this;
        // The first sprite's colour at Awake becomes the settled colour for every sprite; with no
        // sprites it stays clear.
        if (sprites.Length > 0) baseColor = sprites[0].color;
    }

    void OnEnable()
    {
        StartCoroutine(Rtn());
        inst = this;
    }

    Color baseColor = Color.clear;

    private IEnumerator Rtn()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].color = Color.clear;
        }
        
        yield return new WaitForSeconds(.18f);

        // Twelve random-colour frames of about 0.016 seconds each; flickerColors must hold at
        // least one colour.
        for (int j = 0; j < 12; j++)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].color = flickerColors[Random.Range(0, flickerColors.Length)];
            }
            yield return new WaitForSeconds(.016f);
        }

        // Settling sweep: on pass j, sprites 0 to j take baseColor and the rest keep flickering.
        // Example with 4 sprites: pass 0 settles sprite 0, and pass 3 settles all of them.
        for (int j = 0; j < sprites.Length; j++)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (i > j)
                {
                    sprites[i].color = flickerColors[Random.Range(0, flickerColors.Length)];
                }
                else {
                    sprites[i].color = baseColor;
                }
            }
            yield return new WaitForSeconds(.016f);
        }
    }

    public void LittleFlicker()
    {
        StartCoroutine(LilFlickRtn());
    }

    /// <summary>
    /// Same sequence as on enable, but with five flicker frames instead of twelve.
    /// </summary>
    private IEnumerator LilFlickRtn()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].color = Color.clear;
        }
        
        yield return new WaitForSeconds(.18f);

        for (int j = 0; j < 5; j++)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].color = flickerColors[Random.Range(0, flickerColors.Length)];
            }
            yield return new WaitForSeconds(.016f);
        }

        for (int j = 0; j < sprites.Length; j++)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (i > j)
                {
                    sprites[i].color = flickerColors[Random.Range(0, flickerColors.Length)];
                }
                else {
                    sprites[i].color = baseColor;
                }
            }
            yield return new WaitForSeconds(.016f);
        }
    }
}
