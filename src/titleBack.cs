/*
 * Keeps the live instance so SetColor can tint every child SpriteRenderer with c; Awake must run
 * first.
 */
using UnityEngine;

public class titleBack : MonoBehaviour
{
    public static titleBack inst;
    public static Color c = Color.white;

    private void Awake()
    {
        inst = this;
    }

    public static void SetColor()
    {
        foreach (SpriteRenderer sr in inst.GetComponentsInChildren<SpriteRenderer>())
        {
            sr.color = c;
        }
    }
}
