/*
 * Applies one colour to every listed sprite renderer and keeps it in lastSet.
 */
using System.Collections.Generic;
using UnityEngine;

public class SilhouetteDrawer : MonoBehaviour
{
    public List<SpriteRenderer> sprites;
    public Color lastSet;

    public void SetColor(Color c)
    {
        lastSet = c;
        foreach (SpriteRenderer sr in sprites)
            sr.color = c;
    }
}
