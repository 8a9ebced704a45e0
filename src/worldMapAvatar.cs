/*
 * Moves the map character along a chain of world map nodes and feeds its position and animation
 * state to the attached peaceDrawer. Start puts it on the location named by fgm's current visit,
 * or else the previous one. SetPath or GoTo then sets host and clears still. Update walks truePos
 * toward host each frame and advances through path until the last node, and LateUpdate copies a
 * raised, rounded truePos onto the transform. Update reads path and pathIndex, which GoTo leaves
 * unchanged.
 */
using UnityEngine;

public class worldMapAvatar : MonoBehaviour
{
    public peaceDrawer pd;
    Vector2 truePos;

    float speed = 70;

    public void RefreshLook()
	{
		pd.GetComponent<manRef>().DoStart();
		pd.selfMan = pd.GetComponent<manRef>().refMan;
	}

    public worldMapNode host;
    public worldMapNode prevHost;

    public worldMapNode[] path;
    public int pathIndex;

    public mapLocation prevLoc;


    public static worldMapAvatar inst;

    void Awake()
    {
        inst = this;
        // Reads host here, so host must already be assigned on the object before Awake runs.
        truePos = host.transform.position;
        still = true;

        mapInfo.inst = null;
    }

    public void SetStart(mapLocation ml)
    {
        host = ml;
        truePos = host.transform.position;
        still = true;
    }

    void Start()
    {
        // A Length above 1 means at least two characters. Names are compared lower-cased and the
        // first match wins; the previous visit is tried only when no current one matched.
        if(fgm.currentlyVisiting.Length > 1)
        {
            for(int p = 0; p < mapLocation.numLocations; p++)
            {
                if(mapLocation.allLocations[p].name.ToLower() == fgm.currentlyVisiting.ToLower())
                {
                    SetStart(mapLocation.allLocations[p]);
                    return;
                }
            }
        }
        if(fgm.inst.prevVisiting.Length > 1)
        {
            for(int p = 0; p < mapLocation.numLocations; p++)
            {
                if(mapLocation.allLocations[p].name.ToLower() == fgm.inst.prevVisiting.ToLower())
                {
                    SetStart(mapLocation.allLocations[p]);
                    return;
                }
            }   
        }
    }
    

    public void SetPath(worldMapNode[] p)
    {
        if(p == null)
            return;

        // When the path's second node is the node just left, the avatar turns straight back to it
        // instead of first reaching p[0]. Example: walking from A toward B, a path [B, A, C] sets
        // host to A with pathIndex 1.
        if(p.Length > 1 && p[1] == prevHost)
        {
            // going backwards is good
            host = p[1];
            path = p;
            pathIndex = 1;
            still = false;
            
            t = frameTime;
            frame = 0;
            return;
        }

        prevHost = host;
        host = p[0];
        path = p;
        pathIndex = 0;
        still = false;

        t = frameTime;
        frame = 0;
    }

    public void GoTo(worldMapNode ml)
    {
        if(ml == null || ml.gameObject == null)
            return;
        // prevHost changes only when the target changes, so calling GoTo again with the same node
        // keeps the earlier one.
        if(host != ml)
            prevHost = host;
        host = ml;
        still = false;

        frame = 0;
        t = frameTime;
    }

    public bool still = true;
    float frameTime = 0.1f;

    float t;
    int frame;

    float stepTimer = 0;
    void Update()
    {
        pd.truePos = truePos;

        if(still)
        {
            pd.facingUp = false;
            pd.currentState = 0;
            pd.running = false;
        }
        else
        {
            t -= Time.deltaTime;
            if(t <= 0)
            {
                t = frameTime;
                frame++;
                if(frame > 3)
                    frame = 0;
            }

            Vector2 pos = host.transform.position;
            // State 3 with facingUp while the target is above, state 2 otherwise. A target at
            // equal x counts as being to the left.
            if(pos.y > truePos.y) 
            {
                pd.currentState = 3;
                pd.running = true;
                pd.facingUp = true;
            }
            else
            {
                pd.currentState = 2;
                pd.running = true;
                pd.facingUp = false;
            }
            if(pos.x > truePos.x)
                pd.facingLeft = false;
            else
                pd.facingLeft = true;


            Vector2 diff = pos - truePos;

            // On the final leg, within speed units, the step blends distance and speed. At 50
            // units away it moves 50*0.3 + 70*0.7 = 64 units per second, easing toward 49 as it
            // closes in. MoveTowards never overshoots.
            if(diff.magnitude < speed && pathIndex == path.Length-1)
            {
                truePos = Vector3.MoveTowards(truePos, pos, ((diff.magnitude*0.3f) + (speed*0.7f)) * Time.deltaTime);
                
            }
            else
            {
                truePos = Vector3.MoveTowards(truePos, pos, speed * Time.deltaTime);
            }


            // Within 0.5 units the node counts as reached. The last node snaps truePos and stops;
            // any other node advances pathIndex and retargets.
            if((pos - truePos).magnitude < 0.5f)
            {
                if(pathIndex == path.Length-1)
                {
                    truePos = pos;
                    still = true;
                }
                else 
                {
                    pathIndex++;
                    prevHost = host;
                    host = path[pathIndex];
                }
            }

            if(!still)
            {
                // Plays a step sound at most once per 0.26 seconds while moving. The timer keeps
                // its value across stops.
                stepTimer -= Time.deltaTime;
                if(stepTimer <= 0)
                {
                    soundPlayer.PlayFromResources("sounds/step4", 1, 1);
                    stepTimer = 0.26f;
                }
            }

        }
    }

    void LateUpdate()
    {
        if(host is mapLocation)
            prevLoc = (mapLocation)host;
        // Only the displayed position is rounded and raised 6 units; truePos keeps full precision
        // for movement.
        transform.position = tools.RoundVector(truePos + new Vector2(0, 6), -25);
    }
}
