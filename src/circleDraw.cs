/*
 * childCircle tints a set of renderers with one color and keeps their sprite matched to a
 * reference renderer; circleDraw loads a circle sprite named after its radius from Resources,
 * assigns it to every renderer and places each renderer at its local scale times the radius.
 */
using UnityEngine;

public class childCircle : MonoBehaviour
{
    public SpriteRenderer reference;
    public SpriteRenderer[] SRs;

    public Color col = Color.white;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < SRs.Length; i++)
        {
            SRs[i].color = col;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first renderer is compared, since all of them are set together.
        if (SRs[0].sprite != reference.sprite)
        {
            for (int i = 0; i < SRs.Length; i++)
            {
                SRs[i].sprite = reference.sprite;
            }
        }
    }
}

public class circleDraw : MonoBehaviour
{
    public SpriteRenderer[] SRs;

    public int radius = 32;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        SetCircle();
    }

    public void SetCircle()
    {
        // A radius of 32 loads circles/32; if no such sprite exists every renderer gets a null
        // sprite.
        Sprite spr = Resources.Load<Sprite>("circles/" + radius);

        if (spr != null)
        {
            spr.name = "" + radius;
        }

        for (int i = 0; i < SRs.Length; i++)
        {
            SRs[i].sprite = spr;

            // A renderer with local scale (-1, 1) and radius 32 is placed at (-32, 32).
            SRs[i].transform.localPosition = (Vector2)SRs[i].transform.localScale * radius;
        }
    }
}
