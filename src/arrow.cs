/*
 * Moves a projectile through the updateMe hooks, keeping an unrounded truePos that DoLateUpdate
 * snaps to whole units for drawing. Each fixed step casts along the coming move, 1.2 times its
 * length. It damages each attackable unit at most once, passing through it when piercing or else
 * sticking into it. Layer 17 obstacles also stop it, and an exploding arrow sets off destructible
 * cannons. GetStuckArrow handles each stop: it hands flame effects to the struck unit, detaches
 * particles, applies any explosion and destroys the arrow. The 10-second timer, rangeOut, leaving
 * bounds or planning state (unless continueDuringPlanning) also end it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class arrow : updateMe
{
    //used for making this arrow track towards something
    public unit tracking;
    /// <summary>
    /// Launch direction. Tracking is dropped once the steering direction strays too far from it.
    /// </summary>
    private Vector2 originalDirection;

    public Vector2 truePos;
    /// <summary>
    /// Seconds left before the arrow destroys itself.
    /// </summary>
    private float timer = 10f;

    public LayerMask lm;

    public Vector2 velocity;

    public int team;
    public int damage;
    public float rangeOut = 500f;//how far the projectile can go before destroying itself

    public unit parent;

    public bool pierceEnemies;
    public bool ignoreObstacles;
    public bool explode;

    /// <summary>
    /// Units struck so far, filled up to enemiesHit. DoStart allocates room for 40.
    /// </summary>
    public unit[] alreadyHit;
    public int enemiesHit;

    public bool unblockable;

    /// <summary>
    /// A negative value finds hits with a ray; any other value is the radius of a circle cast.
    /// </summary>
    public float radiusForCollision = -1f;

    public float trailRadius;

    public GameObject hitObj;

    public float timeBetweenTrails;
    private float trailTimer;

    private float upTimer;

    private TrailRenderer tr;

    private bool stuck;
    private bool active = true;

    public int stun;

    public bool burnWoolbrush;

    public bool flaming;

    public bool no_hit_freeze;

    public Transform[] deparent_on_destroy;

    private SpriteRenderer sr;

    private void Awake()
    {
        // Clear removes any trail points already laid; Start and DoStart do the same.
        tr = GetComponentInChildren<TrailRenderer>();
        if (tr != null)
            tr.Clear();
    }

    private void Start()
    {
        if (tr != null)
            tr.Clear();
    }

    public override void DoStart()
    {
        sr = GetComponent<SpriteRenderer>();
        originalDirection = velocity;
        tr = GetComponentInChildren<TrailRenderer>();
        if (tr != null)
            tr.Clear();
        if (sr != null)
        {
            // The sprite is picked from the angle of the launch velocity.
            sr.sprite = abilityPrefabs.inst.GetArrow(tools.TrueAngle(velocity));
        }
        enemiesHit = 0;
        // DoStart must run before any collision, since the hit loop writes into this array.
        alreadyHit = new unit[40];
    }


    private bool CheckForUnit(unit u)
    {

        // Only the filled slots are scanned, unlike AlreadyHit, which walks all 40.
        for (int i = 0; i < enemiesHit; i++)
        {
            if (alreadyHit[i] == u)
                return true;
        }
        return false;
    }

    private void DestroyMe()
    {
        // Listed children such as trails are unparented so they outlive the arrow. A trail set to
        // autodestruct removes its object once it has no points left.
        if (deparent_on_destroy != null)
        {
            for(int i = 0; i < deparent_on_destroy.Length; i++)
            {
                deparent_on_destroy[i].transform.parent = null;
                TrailRenderer renderer = deparent_on_destroy[i].GetComponent<TrailRenderer>();
                if (renderer != null)
                {
                    renderer.autodestruct = true;
                }
            }
        }

        Destroy(gameObject);
    }

    public bool continueDuringPlanning;

    private float hitSoundTimer;

    bool firstUpdate = true;

    public override void DoFixedUpdate()
    {

        hitSoundTimer -= unit.fdt();

        // Once a hit has left active false, the next step only destroys the arrow.
        if (!active)
        {
            DestroyMe();
            return;
        }

        if (manager.inst.currentState == 0 && !continueDuringPlanning)
        {
            DestroyMe();
        }

        // The first step after launch neither moves nor checks collisions; only the checks above
        // run.
        if (firstUpdate)
        {
            firstUpdate = false;
            return;
        }

        timer -= unit.fdt();
        if (!stuck && active)
        {
            // Set on every step while the arrow is in flight.
            mob.mobActing = true;
        }

        if (manager.OutOfBounds(truePos))
        {
            DestroyMe();
        }

        if (timer < 0)
        {
            DestroyMe();
        }

        upTimer += unit.fdt();


        //collisions

        LayerMask layerMask = abilityPrefabs.inst.justObstHitBoxMask;


        // Foliage on the shroud layer in the path is destroyed with an effect, a short pause, a
        // sound and a camera rumble. The arrow flies on.
        if (burnWoolbrush)
        {
            RaycastHit2D[] woolbrushInTheWay = Physics2D.RaycastAll(truePos, velocity.normalized, velocity.magnitude * unit.fdt() * 1.2f, (int)abilityPrefabs.inst.shroudMask);
            foreach (RaycastHit2D h in woolbrushInTheWay)
            {
                if (h.collider.GetComponent<foliage>() != null)
                {
                    GameObject s = Instantiate(Resources.Load("woolSplode")) as GameObject;
                    s.transform.position = h.collider.transform.position;
                    manager.Pause(0.06f);
                    soundPlayer.PlayFromResources("sounds/greyknightstep", 1.2f, 1f);
                    camScript.inst.StartRumble(2f, 0.25f, 30f);
                    Destroy(h.collider.gameObject);
                }
            }
        }

        RaycastHit2D[] collisions;

        // Casting 1.2 times the step length reaches a little past the next position. If unit.fdt()
        // gives 0.02 at speed 200, the move is 4 and the cast 4.8.
        if (radiusForCollision < 0f)
            collisions = Physics2D.RaycastAll(truePos, velocity.normalized, velocity.magnitude * unit.fdt() * 1.2f, (int)abilityPrefabs.inst.justObstHitBoxMask);
        else
            collisions = Physics2D.CircleCastAll(truePos, radiusForCollision, velocity.normalized, velocity.magnitude * unit.fdt() * 1.2f, (int)abilityPrefabs.inst.justObstHitBoxMask);

        bool hitObstacle = false;
        bool brokeEarly = false;
        for (int i = 0; i < collisions.Length && !brokeEarly; i++)
        {
            RaycastHit2D collision = collisions[i];
            unit u = collision.collider.GetComponent<unit>();

            bool gotHit = false;
            // Hitboxes may sit on a child, so the unit is also looked for on the collider's
            // parent.
            if (u == null && collision.collider.transform.parent != null)
            {

                u = collision.collider.transform.parent.GetComponent<unit>();
            }
            // Only units the shooter may attack are hit, and never the shooter itself.
            if (u != null && parent.CanAttack(u) && u != parent)
            {
                if (!pierceEnemies || !CheckForUnit(u))
                {

                    // Any unit already recorded is skipped, so no unit takes damage twice from one
                    // arrow.
                    if (AlreadyHit(u))
                        continue;

                    HitActions.Action a = null;

                    if (stun > 0)
                    {
                        a = HitActions.MakeStun(stun);
                    }

                    unit.DamageReturn result = u.Damage(this, damage, a, parent, Vector2.zero, unblockable, no_hit_freeze);

                    // The unit is recorded before the dodge check, so a unit that dodged is also
                    // passed over on later steps.
                    alreadyHit[enemiesHit] = u;
                    enemiesHit++;
                    if (result == unit.DamageReturn.dodged)
                    {
                        // On a dodge, the remaining hits of this step are ignored and the arrow
                        // keeps flying.
                        brokeEarly = true;
                        break;
                    }
                    gotHit = true;
                    active = false;

                    // A piercing arrow stays active, spawns its hit effect here and returns. It
                    // therefore does not move this step, and the next step casts again from the
                    // same position.
                    if (pierceEnemies)
                    {
                        active = true;
                        soundPlayer.PlaySound(9);

                        GameObject hitThing = Instantiate(hitObj);


                        hitThing.transform.position = tools.RoundVector(collisions[i].point, transform.position.z);
                        hitThing.transform.parent = spriteRef.GetTransform();
                        return;
                    }
                    else
                    {
                        transform.position = ((Vector3)collision.point + u.Heart() * 4) / 5;
                        transform.position = collision.collider.bounds.center;
                        transform.position = tools.RoundVector(transform.position, 0.01f * transform.position.y - 0.1f);
                        // Parenting to the unit makes the stuck arrow follow it.
                        transform.parent = u.transform;
                        stuck = true;

                        // GetStuckArrow returns early while active is false, so active is set back
                        // to true for the impact to be handled.
                        active = true;
                        GetStuckArrow(collision.point, u);
                        abilityPrefabs.SpawnHitEffect(1, u);

                        if (GetComponent<particleSystem2D>() != null)
                        {
                            GetComponent<particleSystem2D>().enabled = false;
                        }
                        break;
                    }
                }
            }
            if ((collision.collider.gameObject.layer == 17 && !ignoreObstacles))//17 is the obstacle layer
            {

                gotHit = true;

                transform.position = ((Vector3)collision.point - transform.position)/2f;
                transform.position = tools.RoundVector(transform.position, 0.01f * transform.position.y - 0.1f);
                transform.parent = collision.collider.transform;
                stuck = true;

                GetStuckArrow(collision.point, null);

                ability.HitObstacleStatic(collision.collider.gameObject, damage); //this does damage to the object, as well as checking if the object explodes and if it should exist or not.

                if (GetComponentInChildren<TrailRenderer>() != null)
                {
                    GetComponentInChildren<TrailRenderer>().transform.parent = null;
                }


                if (GetComponent<particleSystem2D>() != null)
                {
                    GetComponent<particleSystem2D>().enabled = false;
                }
                Debug.Log("Hitobstacle");
            }


            // The hit effect goes at the contact point, at the arrow's z, under the shared sprite
            // transform.
            if (gotHit && hitObj != null)
            {
                GameObject hitThing = Instantiate(hitObj);

                hitThing.transform.position = tools.RoundVector(collisions[i].point, transform.position.z);
                hitThing.transform.parent = spriteRef.GetTransform();

            }
        }

        // An exploding arrow still in flight checks the full obstacle mask for cannons marked
        // destructible. It detonates each one, then explodes itself through GetStuckArrow.
        if (explode && !stuck)
        {
            RaycastHit2D[] barrelsInTheWay = Physics2D.RaycastAll(truePos, velocity.normalized, velocity.magnitude * unit.fdt() * 1.2f, (int)abilityPrefabs.inst.fullObstMask);
            for (int i = 0; i < barrelsInTheWay.Length; i++)
            {
                if (barrelsInTheWay[i].transform.parent != null && barrelsInTheWay[i].transform.parent.GetComponent<smallCannon>() != null && barrelsInTheWay[i].transform.parent.GetComponent<smallCannon>().destructible)
                {
                    barrelsInTheWay[i].transform.parent.GetComponent<smallCannon>().Detonate();
                    GetStuckArrow(barrelsInTheWay[i].point, null);

                    if (GetComponentInChildren<TrailRenderer>() != null)
                    {
                        GetComponentInChildren<TrailRenderer>().transform.parent = null;
                    }

                    if (GetComponent<particleSystem2D>() != null)
                    {
                        GetComponent<particleSystem2D>().enabled = false;
                    }
                }
            }
        }

        Vector2 dir = velocity;

        if (tracking != null)
        {
            // Steering points from the shooter's position to the tracked unit, not from the arrow.
            // Beyond 45° from the launch direction, or when AngleOverNinety holds, tracking ends
            // and the arrow keeps its velocity.
            dir = (tracking.truePos - this.parent.truePos).normalized;
            if (tools.GetAngleRadians(dir, originalDirection) > Mathf.PI / 4f || tools.AngleOverNinety(dir, originalDirection))
            {
                tracking = null;
                dir = velocity;
            }
        }

        // Speed always comes from velocity; tracking changes only the heading.
        truePos += dir.normalized * velocity.magnitude * unit.fdt();
        // rangeOut falls by the distance moved, so the default 500 lasts 125 steps of 4.
        rangeOut -= velocity.magnitude * unit.fdt();
        if (rangeOut <= 0)
        {
            Destroy(gameObject);
        }
    }

    public override void DoLateUpdate()
    {
        // Drawing snaps to whole units at z -15, while the trail follows the unrounded truePos.
        transform.position = new Vector3((Mathf.Round(truePos.x)), Mathf.Round(truePos.y), -15);

        if (GetComponentInChildren<TrailRenderer>() != null)
        {
            GetComponentInChildren<TrailRenderer>().transform.position = truePos;
        }
        trailTimer -= unit.fdt();
    }

    private void GetStuckArrow(Vector2 pos, unit u)
    {
        // A flaming arrow hands its FireParticles and Light children to the struck unit at the
        // contact point and sets the unit burning. This part runs even when active is false.
        if (flaming && u != null)
        {
            Transform t = transform.Find("FireParticles");
            if (t != null)
            {
                t.transform.position = pos;

                t.transform.parent = u.drawer.drawBody;
            }


            Transform t2 = transform.Find("Light");
            if (t2 != null)
            {
                t2.transform.position = pos;

                t2.transform.parent = u.transform;
            }
            u.AddStatus(new burning());
        }

        // The rest runs only once, since active is cleared right after.
        if (!active)
        {
            return;
        }

        transform.position = pos;

        active = false;
        // Particle systems are detached and stopped, so they are not destroyed along with the
        // arrow.
        ParticleSystem[] arr = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in arr)
        {
            p.transform.parent = null;
            p.Stop();
        }

        if (explode)
        {
            camScript.inst.StartRumble(7f, 0.3f, 30f);
            GameObject b = Instantiate(Resources.Load<GameObject>("cannonSplode"), pos, Quaternion.identity);
            soundPlayer.PlayFromResources("sounds/cannonhit", 1f, 1f);

            b.transform.localScale = Vector2.one * 2;
            b.transform.position = pos;
            // Every unit hitbox within 32 of the impact is hit through its parent's unit. Units
            // closer than 16 take full damage and the others take half, rounded, so a damage of 6
            // deals 3.
            Collider2D[] cols = Physics2D.OverlapCircleAll(pos, 32f, (int)abilityPrefabs.inst.justHitBoxMask);

            foreach (Collider2D col in cols)
            {
                unit hitUnit = col.transform.parent.GetComponent<unit>();
                if (hitUnit != null)
                {
                    if ((hitUnit.truePos - pos).magnitude < 16f)
                    {
                        //big boom
                        HitActions.Action a = null;

                        if (stun > 0)
                        {
                            a = HitActions.MakeStun(stun);
                        }

                        hitUnit.Damage(this, damage, a, parent, Vector2.zero, unblockable, no_hit_freeze);
                    }
                    else
                    {
                        //little boom
                        HitActions.Action a = null;

                        if (stun > 0)
                        {
                            a = HitActions.MakeStun(stun);
                        }

                        hitUnit.Damage(this, Mathf.RoundToInt(damage / 2f), a, parent, Vector2.zero, unblockable, no_hit_freeze);
                    }
                }
            }
        }


        if (u != null && u.GetDrawBody() == null)
        {
            Destroy(gameObject);
            return;
        }

        Destroy(gameObject);

    }

    private bool AlreadyHit(unit u)
    {
        // Walks all 40 slots; empty slots never match the non-null unit passed in.
        for(int i = 0; i < alreadyHit.Length; i++)
        {
            if(u == alreadyHit[i])
            {
                return true;
            }
        }

        return false;
    }
}
