/*
 * Makes a civilian wander around its start point, alternating random walk and idle periods and
 * heading home when it has strayed too far. While the dialogue box is talking to this civilian it
 * stops once, faces the player and skips wandering; the disable flag also skips wandering.
 * LateUpdate draws it at a rounded position with depth taken from its height.
 */
using UnityEngine;
public class civWanderer : MonoBehaviour
{
    /// <summary>
    /// Also used as the length of each random walk and, plus 4, as the obstacle check distance.
    /// </summary>
    public float distanceToReturn = 64;
    private Vector2 home;

    public bool disable;

    // Use this for initialization
    void Start()
    {
        pAct = GetComponent<peaceActor>();
        pd = GetComponent<peaceDrawer>();

        pd.truePos = transform.position;
        home = pd.truePos;

        // A random first wait keeps civilians that start together from moving in step.
        t = Random.Range(0, intervalMax);
    }

    public float walkSpeed = 8;
    public float intervalMin = 2;
    public float intervalMax = 3;

    public float walkTimeMin = 1;
    public float walkTimeMax = 2;


    private Vector2 travel;
    private float t;


    private peaceActor pAct;
    private peaceDrawer pd;

    private bool walking;

    // Update is called once per frame
    bool b;
    void Update()
    {
        // b is true on the first frame of a conversation with this civilian, so stopping and
        // turning happen once; it is set back to true whenever that conversation is not running.
        if (civilianDialogueBox.reading && civilianDialogueBox.currentCivilian == GetComponent<civilian>())
        {

            if (b)
            {
                // Setting the desired point to where it stands stops the current walk.
                pAct.desired = pd.truePos;

                b = false;

                walking = false;
                t = Random.Range(intervalMin, intervalMax);

                
                pd.running = false;
                
                // Faces toward the player on each axis; an exact zero leaves that facing
                // unchanged.
                Vector2 dir = peacefulAvatar.inst.TruePos(false) - pd.truePos;

                if (dir.x > 0)
                {
                    pd.facingLeft = false;
                }
                if (dir.x < 0)
                {
                    pd.facingLeft = true;
                }

                if (dir.y > 0)
                {
                    pd.facingUp = true;
                }
                if (dir.y < 0)
                {
                    pd.facingUp = false;
                }
            }
            
            return;
        }
        else
        {
            b = true;
        }

        if (disable)
        {
            return;
        }

        t -= Time.deltaTime;

        if (t < 0)
        {
            Random.InitState(System.DateTime.Now.Millisecond);

            // Each expired timer flips between walking and idling, with a walk length or an idle
            // length drawn next.
            walking = !walking;

            if (walking)
            {
                t = Random.Range(walkTimeMin, walkTimeMax);

                // Beyond the return distance the walk heads straight home.
                if ((pd.truePos - home).magnitude > distanceToReturn)
                {
                    pAct.MoveTo(home);
                    travel = home - pd.truePos;
                }
                else
                {
                    // A random direction is checked against obstacles; if one lies within
                    // distanceToReturn + 4 the walk aims toward home instead, and at home that
                    // direction is zero, so the target is its own position.
                    travel = Random.insideUnitCircle;

                    if (Physics2D.Raycast(pd.truePos, travel.normalized, distanceToReturn + 4, abilityPrefabs.inst.fullObstMask).collider != null)
                    {
                        travel = home - pd.truePos;
                    }

                    // The target is distanceToReturn along the chosen direction, 64 units by
                    // default.
                    pAct.MoveTo(pd.truePos + travel.normalized * distanceToReturn);
                }
            }
            else
            {
                t = Random.Range(intervalMin, intervalMax);
            }
        }


        

    }

    void LateUpdate()
    {
        // Depth is 0.01 per unit of height, so lower civilians sit closer to the camera.
        transform.position = tools.RoundVector(pd.truePos, pd.truePos.y * 0.01f);
    }
}
