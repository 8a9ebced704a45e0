/*
 * Cherry bomb that records the turn timer when it spawns and, after the manager's state has gone
 * to 0 and then left it, counts as an active object and swaps in its animation frames until the
 * turn timer reaches that recorded time. Then it shows the explosion, hides itself, plays two
 * sounds, releases its active-object count and disables itself.
 */
using UnityEngine;

public class cherryBombSpawned : MonoBehaviour
{
    Sprite[] frames;

    public GameObject explosion;

    private float expTime;
    void Start()
    {
        expTime = manager.inst.GetTurnTimer();
        frames = Resources.LoadAll<Sprite>("cherryBomb");
    }

    private bool itsNextTurn;
    private bool changed;
    void FixedUpdate()
    {
        // The first phase waits for state 0; the second waits for the state to leave 0 before
        // anything else runs.
        if (!itsNextTurn)
        {
            if (manager.GetCurrentState() == 0)
            {
                itsNextTurn = true;
            }

            return;
        }
        else
        {
            if (manager.GetCurrentState() == 0)
            {
                return;
            }
        }

        if (manager.inst.GetTurnTimer() >= expTime)
        {
            explosion.SetActive(true);

            GetComponent<SpriteRenderer>().enabled = false;

            soundPlayer.PlayFromResources("sounds/bloom", 1, 1);
            soundPlayer.PlayFromResources("sounds/cannonhit", 1, 1);

            // Only undoes the increment if this bomb actually added one.
            if (changed)
                manager.objectsActive--;

            enabled = false;
        }
        else
        {
            if (!changed)
            {
                changed = true;

                manager.objectsActive++;

                Debug.Log(frames.Length);
                anim2D a = GetComponent<anim2D>();

                // Copies sprites from index 12 onward, so the cherryBomb sheet needs at least 12
                // plus the animation's frame count.
                for (int i = 0; i < a.frames.Length; i++)
                {
                    a.frames[i] = frames[i + 12];
                }
            }


            // Set on every step until the explosion.
            mob.mobActing = true;
        }
    }
}
