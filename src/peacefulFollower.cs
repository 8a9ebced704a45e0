/*
 * Moves a character toward the avatar, or toward overrideFollow if set, along paths from
 * Pathfinder, replanned every 0.05 s. It keeps its own truePos and steers the peaceDrawer's
 * running and facing flags; LateUpdate writes truePos into the transform. Speed is the avatar's
 * speed plus a catch-up bonus, with smoke puffs when fast. It stands still during cutscenes, menus
 * and loading.
 */
using UnityEngine;

public class peacefulFollower : MonoBehaviour
{
    public GameObject overrideFollow;

    public float keepDistance = 10;
    public float moveSpeed = 40;
    private path2D currentPath;

    private Vector2 currentTarg;

    private peaceDrawer pd;

    private Vector2 truePos;

    // Start is called before the first frame update
    void Start()
    {
        pd = GetComponent<peaceDrawer>();
        truePos = transform.position;
    }

    float repathTimer;
    float smokeTimer;

    // Update is called once per frame
    void Update()
    {
        // With avatar speed 30 and a gap of 20: dist becomes 28 and moveSpeed 50. At a gap of 48
        // or more the bonus caps at 48, giving 78.
        float movespeed = peacefulAvatar.inst.Speed();
        float dist = (peacefulAvatar.inst.TruePos() - truePos).magnitude;
        dist = 48f - dist;
        // Mathf.Clamp keeps this between 0 and 48, so moveSpeed ends up as avatar speed plus a
        // bonus that grows with distance.
        dist = Mathf.Clamp(dist, 0, 48f);
        moveSpeed = movespeed + 48f - dist;
        if (moveSpeed > 60) {
            // Above 60 a smoke puff is spawned every 0.08-0.13 s at the rounded truePos, half a
            // unit further along z.
            smokeTimer -= Time.deltaTime;
            if (smokeTimer < 0) {
                smokeTimer += Random.Range(0.08f, 0.13f);
                Instantiate(abilityPrefabs.inst.kickSmoke, tools.RoundVector(truePos, transform.position.z + 0.5f), abilityPrefabs.inst.kickSmoke.transform.rotation);
            }
        }

        // Vector2.zero is used throughout as "no waypoint", so clearing currentTarg halts movement
        // until the next repath.
        if (fgm.cutscene || manager.MenuOrCutscene() || loadingScreen.isLoading) {
            pd.running = false;
            currentTarg = Vector2.zero;
            return;
        }

        if (manager.MenuOrCutscene()) {
            return;
        }

        repathTimer -= Time.deltaTime;

        Vector2 truePlayerPos = peacefulAvatar.inst.TruePos();
        
        if (overrideFollow != null) {
            truePlayerPos = overrideFollow.transform.position;
        }
        // Replans every 0.05 s; a null path leaves the previous currentTarg in place.
        if (repathTimer <= 0) {
            repathTimer = 0.05f;
            currentPath = Pathfinder.GetStaticPath2D(truePos, truePlayerPos);
            if (currentPath != null) {
                currentPath.Optimize(6);
                currentTarg = currentPath.NextPoint();
            }
        }

        // if close to the path's end
        if (currentPath != null && (truePos - currentPath.end).magnitude < 0.5f) {
            pd.running = false;
        } else if ((truePos - truePlayerPos).magnitude < keepDistance) {
            pd.running = false;
        } else if (currentTarg != Vector2.zero) {
            // The step is capped at moveSpeed * deltaTime. Facing only changes on an axis the step
            // actually moves along, so a purely sideways step keeps facingUp.
            Vector2 targ = Vector2.MoveTowards(truePos, currentTarg, Time.deltaTime * moveSpeed);
            pd.running = true;
            if (targ.x > truePos.x) {
                pd.facingLeft = false;
            } else if (targ.x < truePos.x) {
                pd.facingLeft = true;
            }
            if (targ.y > truePos.y) {
                pd.facingUp = true;
            } else if (targ.y < truePos.y) {
                pd.facingUp = false;
            }
            truePos = targ;
            // Within 1 unit of a waypoint the next one is taken. With no current path the target
            // is cleared and running stops.
            if ((truePos - currentTarg).magnitude < 1f) {
                if (currentPath == null) {
                    currentTarg = Vector2.zero;
                    pd.running = false;
                } else {
                    currentTarg = currentPath.NextPoint();
                }
            }
        } else {
            pd.running = false;
        }
    }

    void LateUpdate() {
        // Depth comes from y, at 0.01 per unit, through tools.RoundVector.
        transform.position = tools.RoundVector(truePos, 0.01f * truePos.y);
    }
}
