/*
 * A smoke cloud tied to a parent unit that calls InSmoke on units whose hitbox colliders lie
 * within its radius. Outside state 0 this happens every 0.1 s of unit time. In state 0, t is reset
 * to 0 each fixed step, so the next step always goes negative and checks again. Each action phase
 * decrements turnsLeft. At the next state 0 with none left, the cloud is disabled: it stops its
 * particle systems and deactivates once none have live particles. Its counters and parent ID are
 * saved and restored through QuickSerializedEntity slots.
 */
using UnityEngine;

public class smokecircle : SerializedUpdater
{
    public unit parent;
    public float radius = 32f;
    public int damage = 2;

    float t;
    float turnT = 5.1f;
    int turnsLeft = 2;
    bool disabled;

    protected override string _DesiredID()
    {
        // Built from the parent's ID, so each parent unit maps to a single smoke ID.
        return gameStateIndex.GetID(parent.gameObject) + "_smoke";
    }

    protected override SerializedEntity _ToSerializedEntity()
    {
        QuickSerializedEntity sr = new QuickSerializedEntity();

        // The slot indices count per value type, so Int 0, Float 0, Bool 0, Float 1 and String 0
        // are separate slots. Reading must use the same indices.
        sr.Int(0, true, turnsLeft);
        sr.Float(0, true, turnT);
        sr.Bool(0, true, disabled);
        sr.Float(1, true, t);
        sr.String(0, true, gameStateIndex.GetID(parent.gameObject));

        return sr;
    }

    protected override bool _ReadFromSerializedEntity(SerializedEntity se)
    {
        QuickSerializedEntity sr = (QuickSerializedEntity)se;

        turnsLeft = sr.Int(0, false, turnsLeft);
        turnT = sr.Float(0, false, turnT);
        disabled = sr.Bool(0, false, disabled);
        t = sr.Float(1, false, t);
        // The parent's current ID is the fallback, so parent must already be set before reading.
        parent = gameStateIndex.GetBehaviour(sr.String(0, false, gameStateIndex.GetID(parent.gameObject))) as unit;

        return true;
    }

    protected override void _DoFixedUpdate()
    {
        if (disabled)
        {
            bool p = false;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                if (ps.particleCount > 0)
                    p = true;
                ps.Stop();
            }
            if (!p)
                gameObject.SetActive(false);
            return;
        }

        t -= unit.fdt();
        if (t < 0)
        {
            t += 0.1f;
            Collider2D[] thingsInRange = Physics2D.OverlapCircleAll(transform.position, radius, abilityPrefabs.inst.justHitBoxMask);
            for (int i = 0; i < thingsInRange.Length; i++)
            {
                // Looks for the unit on the collider's parent transform. Colliders whose parent
                // has no unit are skipped.
                unit u = thingsInRange[i].transform.parent.GetComponent<unit>();
                if (u != null)
                    u.InSmoke();
            }
        }
        if (manager.GetCurrentState() == 0)
        {
            if (turnsLeft <= 0)
                disabled = true;

            t = 0;
            turnT = 5.1f;
            return;
        }
        turnT -= unit.fdt();
    }

    protected override void _DoActionPhase()
    {
        // Starting from 2, two action phases bring turnsLeft to 0, and the following state 0
        // disables the cloud.
        turnsLeft--;
    }
}
