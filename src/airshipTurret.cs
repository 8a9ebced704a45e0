/*
 * Turret fire from an airship. Planning re-reads the parent airshipDrawer and clears the routine,
 * and acting builds a fresh FireRoutine that DoFixedUpdate steps by hand. The routine finds the
 * nearest living, unconcealed unit of another team in range and waits a random 0.8 to 2 seconds.
 * Then it fires a machine-gun burst, or a cannonball when asked. Each shot drops from the
 * airship's height to the ground as it travels, then damages units around the impact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class airshipTurret : updateMe
{
    public float radius = 1200;
    private int damage = 20;
    private float shotSpeed = 1000;
    private airshipDrawer parent;
    private IEnumerator current;
    public int team = 1;

    private void Start()
    {
        OverrideStart();
    }

    public override void PlanningPhase()
    {
        parent = transform.parent.GetComponent<airshipDrawer>();
        current = null;
        Debug.Log("plan");
    }

    public override void ActingPhase()
    {
        current = FireRoutine();
        Debug.Log("act");
    }

    public override void DoFixedUpdate()
    {
        if (current != null)
            current.MoveNext();
    }

    public IEnumerator FireRoutine(bool cannon = false)
    {
        bool mg = !cannon;
        unit u = null;
        // With no target it yields and searches again on the next step; a yielded WaitForSeconds
        // is not honored when stepped by hand.
        while (u == null)
        {
            u = FindTarget();
            if (u == null)
                yield return new WaitForSeconds(3f);
        }
        Debug.Log("found");
        // The aim delay keeps manager.stillActing and mob.mobActing set while it counts down in
        // fixed steps.
        float t = Random.Range(.8f, 2f);
        while (t > 0)
        {
            manager.stillActing = true;
            t -= unit.fdt();
            mob.mobActing = true;
            yield return false;
        }

        Vector2 targ = u.truePos;
        // Since this routine is stepped by hand, FireMG runs on Unity's scheduler and this routine
        // ends on its next step without waiting for it.
        if (mg)
            yield return StartCoroutine(FireMG(u));
        else
            yield return StartCoroutine(FireCannonBallAt(targ));
        yield break;
    }

    IEnumerator FireCannonBallAt(Vector2 targ)
    {
        GameObject shot = Instantiate(Resources.Load("cannonballparticles")) as GameObject;
        Vector2 pos = parent.truePos;
        Vector2 initialPos = (Vector2)parent.truePos;
        float initialHeight = parent.height - 48;

        float h = initialHeight;

        soundPlayer.PlayFromResources("sounds/cannonshot",1,1);

        while (pos != targ)
        {
            pos = Vector2.MoveTowards(pos, targ, shotSpeed * unit.fdt());
            // Height scales with the distance left, so a shot 300 of 1200 units from its target
            // sits at a quarter of initialHeight and reaches 0 on impact. Above 15 units it is
            // drawn at a fixed depth in front of the turret, and below that it sorts by y.
            h = Vector2.Distance(pos, targ) / Vector2.Distance(targ,initialPos) * initialHeight;
            float layer = .01f * pos.y;
            if(h>15)
                layer = transform.position.z - 70;
            shot.transform.position = new Vector3(pos.x, pos.y + h, layer);
            manager.stillActing = true;
            yield return false;
        }

        // Units caught within 70 units take full damage when their position is within radius/2 of
        // impact (600 by default) and half otherwise.
        Collider2D[] cols = Physics2D.OverlapCircleAll(targ, 70, abilityPrefabs.inst.justHitBoxMask);
        foreach (Collider2D c in cols)
        {
            unit u = c.transform.parent.GetComponent<unit>();
            if (u != null)
            {
                Vector2 offset = u.truePos - targ;
                if (offset.magnitude < radius/2)
                    u.Damage(this, damage, null, new Vector2(), false, false);
                else
                    u.Damage(this, Mathf.RoundToInt(damage/2), null, new Vector2(), false, false);
            }
        }

        camScript.inst.StartRumble(7, .3f, 30);

        shot.GetComponent<ParticleSystem>().Stop();
        GameObject go = Instantiate(Resources.Load<GameObject>("holyfucksplode"), (Vector3)targ, Quaternion.identity);
        soundPlayer.PlayFromResources("sounds/golemSplode",1,1);
    }

    IEnumerator FireMG(unit u)
    {
        // The first round comes after 0.25 s, then every 0.05 to 0.13 s. The loop runs while shots
        // is 0 or more, so up to 21 rounds are fired, each one awaited before the next.
        float t = .25f;
        int shots = 20;
        while (shots >= 0 && u.health > 0 && !u.Dead())
        {
            if (u.Concealed())
                yield break;

            t -= unit.fdt();
            if (t <= 0)
            {
                t += .09f + Random.Range(-.04f, .04f);
                manager.stillActing = true;
                shots--;
                yield return StartCoroutine(FireGunRoundAt(u.truePos + Random.insideUnitCircle * 10));
            }
            // If the target dies mid-burst, the remaining rounds go to the next nearest valid
            // unit, or the burst stops if none is left.
            if (u.health <= 0)
            {
                u = FindTarget();
                if (u == null)
                    break;
            }
            yield return false;
        }
    }

    IEnumerator FireGunRoundAt(Vector2 targ)
    {
        GameObject shot = Instantiate(Resources.Load("machinegunparticles")) as GameObject;
        Vector2 pos = parent.truePos;
        Vector2 initialPos = (Vector2)parent.truePos;
        float initialHeight = parent.height - 48;

        float h = initialHeight;

        soundPlayer.PlayFromResources("sounds/gunfire", .56f, 1);

        while (pos != targ)
        {
            pos = Vector2.MoveTowards(pos, targ, shotSpeed * 4 * unit.fdt());
            h = Vector2.Distance(pos, targ) / Vector2.Distance(targ, initialPos) * initialHeight;
            float layer = .01f * pos.y;
            if (h > 15)
                layer = transform.position.z - 70;
            shot.transform.position = new Vector3(pos.x, pos.y + h, layer);
            manager.stillActing = true;
            yield return false;
        }

        // Each round checks an 8-unit circle and deals 2 damage within radius/2 of impact and 1
        // beyond.
        Collider2D[] cols = Physics2D.OverlapCircleAll(targ, 8, abilityPrefabs.inst.justHitBoxMask);
        foreach (Collider2D c in cols)
        {
            unit u = c.transform.parent.GetComponent<unit>();
            if (u != null)
            {
                Vector2 offset = u.truePos - targ;
                if (offset.magnitude < radius/2)
                    u.Damage(this, 2, null, new Vector2(), false, false);
                else
                    u.Damage(this, Mathf.RoundToInt(1), null, new Vector2(), false, false);
            }
        }
        
        shot.GetComponent<ParticleSystem>().Stop();
        GameObject go = Instantiate(Resources.Load<GameObject>("machinegunSplode"), (Vector3)targ, Quaternion.identity);
        // The int overload excludes the upper bound, so type is 1 to 4 and one ricochet in four
        // also spawns mgHitSplode.
        int type = Random.Range(1, 5);
        soundPlayer.PlayFromResources("sounds/ricochet/ricochet" + type, .6f, 1);

        if (type == 2)
        {
            GameObject go2 = Instantiate(Resources.Load<GameObject>("mgHitSplode"), (Vector3)targ, Quaternion.identity);
        }
    }

    /// <summary>
    /// Scans colliders within radius of the airship, skips its own team and dead or concealed
    /// units, and keeps the closest. It returns null when no unit qualifies.
    /// </summary>
    unit FindTarget()
    {
        unit best = null;
        float shortestDist = 100000;
        Collider2D[] cols = Physics2D.OverlapCircleAll(parent.truePos, radius, abilityPrefabs.inst.justHitBoxMask);
        foreach (Collider2D c in cols)
        {
            unit u = c.transform.parent.GetComponent<unit>();
            if (u == null || u.Dead() || u.team == team || u.health <= 0)
                continue;
            if (u.Concealed())
                continue;

            float d = (u.truePos - parent.truePos).magnitude;
            if (d < shortestDist || best == null)
            {
                shortestDist = d;
                best = u;
            }
        }
        return best;
    }
}
