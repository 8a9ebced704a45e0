/*
 * Heals units of one team within a radius, once per second of unit.fdt time, while the state is
 * not 0, for a limited number of turns. Each run of non-zero state that follows state 0 uses up
 * one of the turns. In state 0 with no turns left, the fountain disables itself and from then on
 * pauses its child particles every step. During the first 5.1 s of each turn, it also sets
 * mob.mobActing while a unit of its team is in range.
 */
using UnityEngine;

public class healingFountain : updateMe
{
    float t;
    public float radius = 32;
    public int healAmount = 5;
    public int team;
    bool disabled;
    float turnT = 5.1f;
    int turnsLeft = 3;
    bool planning = true;
    public override void DoFixedUpdate()
    {
        if (disabled)
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.Pause();
            }
            return;
        }
        if (manager.GetCurrentState() == 0)
        {
            // Disabling is checked only in state 0, so the last turn still heals in full. Example:
            // turnsLeft goes 3, 2, 1, 0 over three turns, and the fountain is disabled at the next
            // state 0.
            if (turnsLeft <= 0)
            {
                disabled = true;
            }
            // Resetting t to 0 makes the first step of a new turn heal at once, since t drops
            // below zero there.
            t = 0;
            turnT = 5.1f;
            planning = true;
            return;
        }
        // planning lets the turn count drop once per turn rather than once per step.
        if (planning)
        {
            planning = false;
            turnsLeft--;
        }
        
        turnT -= unit.fdt();
        if(turnT > 0)
        {
            Collider2D[] units = Physics2D.OverlapCircleAll(transform.position, radius, abilityPrefabs.inst.justHitBoxMask);
            bool first = false;
            for (int i = 0; i < units.Length; i++)
            {
                // The collider found by the hit box mask sits on a child, and its parent holds the
                // unit.
                unit u = units[i].transform.parent.GetComponent<unit>();
                if (u != null)
                {
                    if (u.team == team)
                    {
                        mob.mobActing = true;
                    }
                }
            }
        }
        
        t -= unit.fdt();
        if (t < 0)
        {
            // Adding 1 rather than setting t keeps the heals at one per second even when a step
            // overshoots.
            t += 1;
            Collider2D[] units = Physics2D.OverlapCircleAll(transform.position, radius, abilityPrefabs.inst.justHitBoxMask);
            bool first = false;
            for (int i = 0; i < units.Length; i++)
            {
                unit u = units[i].transform.parent.GetComponent<unit>();
                if (u != null)
                {
                    if (u.team == team)
                    {
                        u.HealWithEffect(healAmount);
                        // The sound plays once per heal tick, however many units were healed.
                        if (!first)
                        {
                            first = true;
                            soundPlayer.PlaySound(26);
                        }
                    }
                }
            }
        }
    }
}
