/*
 * While the player avatar stands inside this object's collider, adds up the distance it moves.
 * Every distanceBetweenThings units, the parent civilian is given the next line of thingsToYell as
 * passive dialogue, cycling back to the first line after the last.
 */
using UnityEngine;

public class uhr_timeToDance : MonoBehaviour
{
    Collider2D col;
    Vector2 prevPos;

    float distance = 0;

    int index = 0;

    public civilianDialogueString[] thingsToYell;

    public float distanceBetweenThings = 32;

    private void Awake()
    {
        col = GetComponent<Collider2D>();
    }

    private void Update()
    {
        if (peacefulAvatar.inst == null)
        {
            return;
        }

        if (col.OverlapPoint(peacefulAvatar.inst.TruePos(false)))
        {
            // Vector2.zero marks a fresh entry, so the first frame inside only records a position.
            // An avatar standing exactly at the origin is treated the same way.
            if (prevPos == Vector2.zero)
            {

            }
            else
            {
                distance += (peacefulAvatar.inst.TruePos(false) - prevPos).magnitude;
                if (distance > distanceBetweenThings)
                {
                    // Subtracting keeps the remainder, so walking 40 with spacing 32 leaves 8
                    // toward the next line. distance is not cleared on leaving the collider.
                    distance -= distanceBetweenThings;


                    civilianDialogueBox.AssignDialogue(transform.parent.GetComponent<civilian>(), thingsToYell[index]);
                    civilianDialogueBox.inst.passiveDialogue = true;
                    index++;
                    if (index >= thingsToYell.Length)
                    {
                        index = 0;
                    }
                }
            }
            prevPos = peacefulAvatar.inst.TruePos(false);
        }
        else
        {
            prevPos = Vector2.zero;
        }
    }
}
