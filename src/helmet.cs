/*
 * Shows a unit's helmet sprite, picked from fronts or backs by the man's helmetType index and
 * swapped when the unit turns to face up or down. Start takes the man from parent.repMan when a
 * parent is set. It marks the helmet active only when helmetType is not -1. Update swaps the
 * sprite only when the facing changes, and only when a parent is set.
 */
using UnityEngine;

public class helmet : MonoBehaviour
{
    public unit parent;

    public man manParent;

    public Sprite[] fronts;
    public Sprite[] backs;

    bool facingUp;

    bool active;

    private void Start()
    {
        if (parent != null)
        {
            manParent = parent.repMan;
        }

        // A helmetType of -1 means no helmet: the sprite is cleared and Update leaves it alone.
        if (manParent != null && manParent.helmetType != -1)
        {
            GetComponent<SpriteRenderer>().sprite = fronts[manParent.helmetType];
            active = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = null;
            active = false;
        }
    }

    private void Update()
    {
        // facingUp starts false, which matches the front sprite set in Start, so a unit already
        // facing up switches on its first Update.
        if (parent != null && active && parent.facingUp != facingUp)
        {
            facingUp = parent.facingUp;
            if (facingUp)
            {
                GetComponent<SpriteRenderer>().sprite = backs[manParent.helmetType];
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = fronts[manParent.helmetType];
            }
        }
    }
}
