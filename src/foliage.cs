/*
 * Plays a sprite sequence forward while recently touched and backward otherwise. Touch opens a 0.1
 * s window. The index moves at 10 times the sprite count per second, so a full sweep takes under
 * 0.1 s. It is clamped to valid indices, which needs at least one sprite. DoFixedUpdate drives it
 * with unit.fdt; while manager.inst is null, LateUpdate runs the same steps with unit.dt.
 */
using UnityEngine;

public class foliage : updateMe {
    public Sprite[] sprites;
    public SpriteRenderer sr;
    public SpriteRenderer shadow;
    private CircleCollider2D col;
    float t;
    public float radius = 32;
    public int damage = 2;
    float touch;
    bool disabled;
    float ind;
    float turnT = 5.1f;
    int turnsLeft = 2;
    bool planning = true;
    void Awake()
    {
        col = GetComponentInChildren<CircleCollider2D>();
    }
    public override void DoFixedUpdate()
    {
        if (touch >= 0)
        {
            ind += unit.fdt() * 10 * sprites.Length;
            if (ind > sprites.Length - 1)
            {
                ind = sprites.Length - 1;
            }
        }
        else
        {
            ind -= unit.fdt() * 10 * sprites.Length;
            if (ind < 0)
            {
                ind = 0;
            }
        }
        sr.sprite = sprites[Mathf.FloorToInt(ind)];
        touch -= unit.fdt();
    }
    void LateUpdate()
    {
        if (manager.inst == null)
        {
            if (touch >= 0)
            {
                ind += unit.dt() * 10 * sprites.Length;
                if (ind > sprites.Length - 1)
                {
                    ind = sprites.Length - 1;
                }
            }
            else
            {
                ind -= unit.dt() * 10 * sprites.Length;
                if (ind < 0)
                {
                    ind = 0;
                }
            }
            sr.sprite = sprites[Mathf.FloorToInt(ind)];
            touch -= unit.dt();
        }
    }
    public void Touch()
    {
        touch = 0.1f;
    }
}
