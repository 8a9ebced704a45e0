/*
 * A multi-arrow ability. Aiming records one normalized direction per click until numShots
 * directions are stored. Acting goes through the stored directions in order: for each one it shows
 * a bow, waits timeToShoot, and spawns an arrow. After a half-second pause the ability finishes.
 * The directions are saved in vector2 slots from 6 upward. The AI fills every shot with the
 * direction to the closest enemy that is in range and in clear sight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class volley : ability
{
    bool pressing = false;
    float timeToShoot;

    /// <summary>
    /// This renderer holds the bow sprite. It is created once in Reset and then parented to the
    /// body drawer, or to the unit when there is no drawer.
    /// </summary>
    private SpriteRenderer sr;

    bool alreadyFired = false;

    private float arrowVelocity = 600f;
    private float arrowTimer = 5;
    public Vector2 direction = Vector2.one;
    private float timer = 1f;
    /// <summary>
    /// Arrows, and the AI's line-of-sight check, start 6 units above the unit's position.
    /// </summary>
    private Vector2 origin = new Vector2(0, 6);

    public int numShots = 1;

    public List<Vector2> directions = new List<Vector2>();

    private int numExtra = 1;
    private float fullAngle = 30f;

    public volley()
    {
        code = 5;
        totalCooldown = 2;
        autoRadius = 64;
        name = "Volley";
        description = "Unit fires multiple \narrows in assigned\ndirections.";
    }
    protected override void WriteToSerializedEntityChild(QuickSerializedEntity qse)
    {
        for (int i = 0; i < directions.Count; i++)
        {
            // Direction i is written to slot 6 + i. Reading takes every vector2 from index 6 on,
            // so the lower slots are left for other data.
            qse.Vector2(6 + i, true, directions[i], false);
        }

    }

    protected override void ReadFromSerializedEntityChild(QuickSerializedEntity se)
    {
        // The list is rebuilt from scratch, so a read never adds to directions left over from
        // before.
        directions = new List<Vector2>();
        for (int i = 6; (i < se.vector2s.Count); i++)
        {
            directions.Add(se.vector2s[i]);
        }

    }


    public override void Reset()
    {
        firesOver = true;
        alreadyFired = false;
        // The sprite object is fetched only once. Later Resets only reparent it and clear its
        // sprite.
        if (sr == null)
        {
            sr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
        }
        if (parent.drawer.drawBody != null)
        {
            sr.transform.parent = parent.drawer.drawBody;
        }
        else
        {
            sr.transform.parent = parent.transform;
        }
        sr.sprite = null;
        code = 5;
        totalCooldown = 2;
        autoRadius = 64;
        name = "Volley";
    }

    protected override void _SetStats(man m)
    {
        damage = 2;
        // Speed and strength are divided as integers: speed 3 and strength 4 give 2 + 1 + 1 = 4
        // shots. The floor check only matters for negative stats.
        numShots = 2 + (m.speed / 2) + (m.strength / 3);
        if (numShots <= 1)
        {
            numShots = 2;
        }
        numHits = numShots;
        description = "Unit fires multiple \narrows in various directions.";

        canUseAuto = false;
        range = 32 + (m.range * 12);
        // The wind-up before each arrow drops by 0.1 s per speed point from 0.4 s. Speed 1 gives
        // 0.3 s, and speed 4 or more gives 0.
        timeToShoot = Mathf.Clamp(.4f - m.speed*0.1f, 0, 0.4f);
        firesOver = true;

    }

    public override IEnumerator AimRtn()
    {
        int shotsLeft = numShots;
        aimingMessage = "Shots remaining: " + shotsLeft.ToString() + "/" + numShots.ToString();
        firesOver = true;
            SetReticle(0, 0);
        directions = new List<Vector2>();
        // The loop has no exit of its own. FinishAiming is called once the last direction is
        // recorded.
        while (true)
        {
            yield return 1; 
            Vector2 mousePosition = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

            if (Vector2.Distance(mousePosition, parent.truePos) > 0)
            {
                // The reticle is drawn at full range toward the mouse, but a click stores only the
                // direction, not the distance.
                Vector2 lapos = parent.truePos + (mousePosition - parent.truePos).normalized * range;

                if (reticle.GetComponent<abilityReticle>() != null)
                {
                    reticle.GetComponent<abilityReticle>().desiredPosition = lapos;
                }

                if (FullClick())
                {

                    clickPos = mousePosition;
                    directions.Add((mousePosition - parent.truePos).normalized);

                    // The confirmation sound and effect play only when the player commands this
                    // unit.
                    if (parent.PlayerIsCommander(false)){
                    soundPlayer.PlayFromResources("sounds/confirm", 1, 1);
                    tools.CreateFromResources("confirmMoveEffect").transform.position = parent.transform.position + new Vector3(0, 6, 0);
                    }
                    shotsLeft--;
                    aimingMessage = "Shots remaining: " + shotsLeft.ToString() + "/" + numShots.ToString();

                    if (shotsLeft == 0)
                    {
                        FinishAiming();
                    }

                }
            }
        }
    }

    
    

    public override IEnumerator ActRtn()
    {
        for (int q = 0; q < directions.Count; q++)
        {
            direction = directions[q];
            SetWeaponSprite(null);
            sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction));
            float t = timeToShoot;
 

            float yOffset = -1;

            // When the bow sits directly under the unit it is raised 6 units. Under the body
            // drawer it sits 1 unit lower.
            if (sr.transform.parent.GetComponent<unit>() != null)
            {
                yOffset = 6;
            }
            // Upward shots place the bow at z 1 and flag the unit as facing up. All other shots
            // use z -1.
            if (direction.y > 0)
            {


                sr.transform.localPosition = new Vector3(0, yOffset, 1);
                parent.facingUp = true;
            }
            else
            {
                sr.transform.localPosition = new Vector3(0, yOffset, -1);
                parent.facingUp = false;
            }

            while (t > 0)
            {
                yield return 1;
                t -= unit.fdt();
            }

            Fire(direction);
        }

        // After the last arrow there is a half-second pause. Then the ability finishes, the bow is
        // cleared and the weapon sprite is restored.
        for (float t = 0.5f; t > 0; t -= unit.fdt())
        {
            yield return 1;
        }

        parent.FinishActAbility(false);
        sr.sprite = null;
        ResetWeaponSprite();

    }

    void Fire(Vector2 dir)
    {
        alreadyFired = true;
        // Passing true to GetBow swaps in the bow sprite for the moment of firing.
        sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(dir), true);

        GameObject go = Instantiate(Resources.Load("arrow")) as GameObject;
        camScript.inst.StartRumble(2, .2f, 30);
        

        // dir is normalized, so every arrow leaves at the same speed of 600.
        go.GetComponent<arrow>().velocity = dir * arrowVelocity;
        go.GetComponent<arrow>().truePos = parent.truePos + origin;
        go.GetComponent<arrow>().team = parent.team;
        go.GetComponent<arrow>().damage = damage;
        go.GetComponent<arrow>().parent = parent;
        go.GetComponent<arrow>().tracking = tracking;
        soundPlayer.PlayFromResources("sounds/bowFire", 1, 1);
        go.GetComponent<arrow>().OverrideStart();
        go.GetComponent<arrow>().rangeOut = range;
    }

    public override void AIEvaluateChild(int queuePoint)
    {
        // The AI looks up to 500 away for the closest enemy. It acts only if the enemy's home is
        // within range of the current drag point and no obstacle lies on the line from the raised
        // origin.
        unit closest = aiTools.FindClosestEnemy(parent, 500, false);
        if (closest == null) {
            return;
        }
        if (closest != null)
        {
            if (Vector2.Distance(parent.GetCurrentDragPoint(), closest.GetHome()) < range)
            {
                if (Physics2D.Linecast(parent.GetCurrentDragPoint() + origin, closest.GetHome(), (int)abilityPrefabs.inst.justObstMask).collider == null)
                {
                    parent.aimingPower = this;
                    this.direction = (closest.GetHome() - parent.GetCurrentDragPoint()).normalized;
                    directions = new List<Vector2>();
                    // Every shot is aimed at the same target. spendingLeft is zeroed before aiming
                    // is finished.
                    for (int i = 0; i < numShots; i++)
                    {
                        directions.Add(this.direction);
                    }
                    parent.spendingLeft = 0;
                    this.FinishAiming();
                }
            }
        }
    }
}
