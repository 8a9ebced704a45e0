/*
 * Waits until every SpawnsUnit in units has produced its unit. It then builds the patrol group
 * from their gruntAI components and gives the patrol to each grunt along with the grunt's offset
 * from this object. The flag b makes this setup run only once.
 */
using UnityEngine;

public class gruntPatrolRoute : MonoBehaviour
{
    public SpawnsUnit[] units;
    public gruntAI.gruntPatrol patrol;
    bool b;

    void Update()
    {
        if (!b)
        {
            for (int i = 0; i < units.Length; i++)
            {
                // Any unit not yet spawned defers the whole setup to a later frame.
                if (units[i].Spawned() == null)
                {
                    return;
                }
            }
            b = true;

            gruntAI[] all = new gruntAI[units.Length];
            for (int i = 0; i < units.Length; i++)
            {
                all[i] = units[i].Spawned().GetComponent<gruntAI>();
            }
            patrol.patrolGroup = all;
            for (int i = 0; i < patrol.patrolGroup.Length; i++)
            {
                // The offset is the grunt's spawn position minus this route's position.
                patrol.patrolGroup[i].SetPatrol(patrol, patrol.patrolGroup[i].transform.position - transform.position);
            }
        }
    }
}
