/*
 * Tests for an escape victory each time the manager's phase changes to the player phase. Null and
 * dead units are skipped; victory needs every living player-team unit inside this collider and no
 * living unit of another team inside it.
 */
using UnityEngine;

public class exit_victory : MonoBehaviour
{
    int prevPhase = -1;
    Collider2D col;

    public static exit_victory inst;

    public float range = 48;
    public float noEnemyRange = 64;

    private void Start()
    {
        inst = this;
        col = GetComponent<Collider2D>();
    }

    private void LateUpdate()
    {
        // prevPhase starts at -1, so the first frame counts as a phase change unless the state
        // itself is -1.
        if (manager.GetCurrentState() != prevPhase)
        {
            prevPhase = manager.GetCurrentState();
            if (manager.GetCurrentState() == manager.PLAYER)
            {
                bool victory = true;
                for(int i = 0; i < manager.allUnits.Length; i ++)
                {
                    unit u = manager.allUnits[i];
                    if (u == null || u.Dead())
                        continue;
                    if(u.team == player.Team() && !col.OverlapPoint(u.truePos))
                    {
                        victory = false;
                    }
                    if(u.team != player.Team() && col.OverlapPoint(u.truePos))
                    {
                        victory = false;
                    }
                }

                if (victory)
                    winner.Win("ESCAPED");
            }
        }
    }
}
