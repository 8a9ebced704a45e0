/*
 * Drives an effect keyed to the avatar. Each frame, Update maps the distance between this object
 * and the avatar onto time scale, camera rumble and wind, then WeirdFollowerUpdate advances a
 * trail of followers. The avatar's path is sampled into moveNodes every few units, and every 12
 * units of travel a copy of glowLogan spawns at the first node. MoveFollower then walks each
 * follower along the nodes by the distance the avatar moved that frame, so followers trace its
 * route at its pace.
 */
using System.Collections.Generic;
using UnityEngine;

public class TheThorn_Flamberge : MonoBehaviour
{
    public peaceDrawer glowLogan;
    List<Vector2> moveNodes = new List<Vector2>();
    float currentDist; float lastFollowerDist;
    List<peaceDrawer> followers = new List<peaceDrawer>();
    List<Vector2> displaces = new List<Vector2>();
    List<float> displaceMagnitudes = new List<float>();
    List<int> followerObjectives = new List<int>();
    float dist_per_follower = 12f;
    float dist_per_node = 4f;
    float lastNodeDist;
    float windPulseTimer;
    Vector2 lastPos;
    public List<ParticleSystem> particles;
    public Color silColor;
    public WindZone wind;
    float maxTimeScale = 1f, minTimeScale = 0.12f;
    float maxDist = 160, minDist = 16;
    bool pulsing;


    private void Start()
    {
        moveNodes.Add(peacefulAvatar.inst.TruePos(false));
        lastPos = peacefulAvatar.inst.TruePos(false);
    }

    void Update()
    {

        foreach (ParticleSystem ps in particles) {
            ParticleSystem.MainModule pm = ps.main;
            pm.simulationSpeed = 1;
        }

        float dist = Vector2.Distance(transform.position, peacefulAvatar.inst.transform.position);
        // Distance is normalised to 0..1 between minDist and maxDist. For example, 52 units gives
        // (52-16)/144 = 0.25, a time scale of 0.12 + 0.88*0.25 = 0.34 and a rumble of 0.5 - 0.25 =
        // 0.25.
        dist = Mathf.Clamp(dist,minDist,maxDist);
        dist -= minDist;
        dist /= maxDist - minDist;
        float t = minTimeScale + (maxTimeScale - minTimeScale) * dist;
        // Rumble is zero past the normalised midpoint, that is, farther than 88 units away.
        float f =0.5f - dist;
        if (f <= 0) f = 0;
        f *= 1f;
        Camera.main.GetComponent<camSnapper>().SetRumble(f);

        float winV = 700f * (1f - dist);
        float cycleSpeed = 1f;
        windPulseTimer += Time.deltaTime * cycleSpeed;
        // Wind swings between plus and minus 700 at closest range and drops to zero at maxDist.
        // Time.deltaTime is scaled, so the pulse slows with the time scale.
        float windMag = Mathf.Sin(windPulseTimer) * winV;

        wind.windMain = windMag;

        Time.timeScale = t;

        WeirdFollowerUpdate();
    }

    void WeirdFollowerUpdate() {
        float movedDist = 0;
        Vector2 nPos = peacefulAvatar.inst.TruePos(false);
        // Movement is the gap between consecutive TruePos(false) samples, accumulated into
        // currentDist.
        movedDist = (nPos - lastPos).magnitude;
        lastPos = nPos;
        currentDist += movedDist;
        for (int i = 0; i < followers.Count; i ++) {
            // A follower is set to state 3 or 2 when the avatar moved this frame and to 1 or 0
            // when it did not; within each pair it takes the higher value when it faces up.
            if (movedDist > 0) {
                if (followers[i].facingUp) {
                    followers[i].currentState = 3;
                } else {
                    followers[i].currentState = 2;
                }
            } else {
                if (followers[i].facingUp) {
                    followers[i].currentState = 1;
                } else {
                    followers[i].currentState = 0;
                }
            }
            MoveFollower(i, movedDist);
        }
        // Nodes and new followers are only added on frames where the avatar moved.
        if (movedDist <= 0) return;
        if (currentDist - lastNodeDist > dist_per_node) {
            lastNodeDist = currentDist;
            moveNodes.Add(nPos);
        }
        float glowTime = movedDist / 6f;
        if (currentDist - lastFollowerDist > dist_per_follower) {
            // The overshoot past 12 units is applied to the new follower at once, which keeps
            // spacing near 12 even on large steps.
            float extraDist = currentDist - lastFollowerDist - dist_per_follower;
            lastFollowerDist = currentDist;
            GameObject g = Instantiate(glowLogan.gameObject);
            SilhouetteDrawer sd = g.GetComponent<SilhouetteDrawer>();
            // Spawned fully transparent; MoveFollower then fades its colour toward silColor as it
            // walks.
            if (sd != null) sd.SetColor(new Color(silColor.r, silColor.g, silColor.b,0f));
            // New followers start at the first recorded node, the avatar's position at Start, and
            // walk the whole trail.
            g.transform.position = moveNodes[0];
            followers.Add(g.GetComponent<peaceDrawer>());
            followerObjectives.Add(0);
            // Each follower strays from the trail in its own random direction, by 0.1 units per
            // unit travelled, so the group spreads out as it goes.
            displaces.Add(Random.insideUnitCircle.normalized);
            displaceMagnitudes.Add(0f);
            MoveFollower(followers.Count - 1, extraDist);
            followers[followers.Count - 1].currentState = 2; //walk
        }
    }
    /// <summary>
    /// Spends dist walking one follower from node to node, with each node shifted by that
    /// follower's displacement. A node within reach is landed on and the next becomes its
    /// objective; otherwise the follower moves part way and the distance is used up. The walk stops
    /// early once the follower reaches the newest node, or after 9 node steps in one call.
    /// </summary>
    void MoveFollower(int index, float dist) {
        peaceDrawer folPd = followers[index];
        displaceMagnitudes[index] += dist * 0.1f;
        SilhouetteDrawer sd = folPd.GetComponent<SilhouetteDrawer>();
        // Fade-in: moving 4 units lerps 4/256 of the way from the last set colour toward silColor.
        if (sd != null) sd.SetColor(Color.Lerp(sd.lastSet, silColor, dist / 256f));
        int editorLimit = 10;
        float dibble = dist;
        Vector2 startingPos = followers[index].truePos;
        while (dist > 0) {
            editorLimit--;
            if (editorLimit == 0) { Debug.Log("Broke...dist was " + dibble + " and we reached " + dist); break; }
            if (moveNodes.Count <= followerObjectives[index]) break;
            Vector2 target = moveNodes[followerObjectives[index]];
            Vector2 withDisplace = target + displaces[index] * displaceMagnitudes[index];
            Vector2 deltaPos = withDisplace - folPd.truePos;
            float tempDist = deltaPos.magnitude;
            if (tempDist <= dist) {
                dist -= tempDist;
                folPd.truePos = withDisplace;
                followerObjectives[index] ++;
            } else {
                folPd.truePos = Vector2.MoveTowards(folPd.truePos,withDisplace,dist);
                dist = 0;
                break;
            }
        }

        Vector2 movedDist = folPd.truePos - startingPos;
        // Facing follows the net movement of this call; a zero component leaves that facing
        // unchanged.
        if (movedDist.x > 0) {
            folPd.facingLeft = false;
        } else if (movedDist.x < 0) {
            folPd.facingLeft = true;
        }
        if (movedDist.y > 0) {
            folPd.facingUp = true;
        } else if (movedDist.y < 0) {
            folPd.facingUp = false;
        }
    }
}
