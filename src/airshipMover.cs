/*
 * Moves an airship in 3D, with z as height, toward a target set by GoTo. It steps only while the
 * manager's state is 1. LateUpdate publishes x, y and height for other components to read.
 */
using UnityEngine;

public class airshipMover : updateMe
{
    public Vector2 truePos;
    public Vector3 targ;
    public Vector3 velocity = Vector3.zero;
    public bool moving;
    Vector3 fullPos;
    public float height = 160;
    public float maxSpeed = 150;
    public float acc = 50;
    // Use this for initialization
    void Start()
    {
        OverrideStart();
        truePos = transform.position;
        fullPos = new Vector3(truePos.x, truePos.y, height);
    }

    public void Update()
    {
        if (!Application.isPlaying)
            truePos = transform.position;
    }



    public override void DoFixedUpdate()
    {
        if (manager.GetCurrentState() != 1)
            return;
        if (moving)
        {
            manager.stillActing = true;
            // Stopping needs both nearness (under 10 units) and low speed (under 2).
            if (Vector3.Distance(fullPos, targ) < 10 && velocity.magnitude < 2)
            {
                moving = false;
                velocity = Vector3.zero;
            }
            else
            {
                float dif = Vector3.Distance(fullPos, targ);
                // The ship accelerates while (dif + 3) / (speed / 2) exceeds speed / acc, the time
                // needed to brake, and brakes otherwise. At speed 100 and acc 50, 200 units left
                // gives 4.06 > 2 and it accelerates, but 60 left gives 1.26 and it brakes. At zero
                // speed the left side is infinite.
                if ((dif + 3) / (velocity.magnitude * .5f) > velocity.magnitude / acc)
                    velocity = Vector3.MoveTowards(velocity, (targ - fullPos).normalized * maxSpeed, acc * unit.fdt());
                else
                    velocity = Vector3.MoveTowards(velocity, Vector3.zero, acc * unit.fdt());

            }
            fullPos += velocity * unit.fdt();
        }
    }

    void LateUpdate()
    {
        truePos = new Vector2(fullPos.x, fullPos.y);
        height = fullPos.z;
    }

    public void GoTo(Vector3 target)
    {
        Debug.Log("SET TO MOVE");
        moving = true;
        targ = target;
        if (target.x > fullPos.x)
            transform.localScale = new Vector3(-1, 1, 1);
        else
            transform.localScale = Vector3.one;
    }

}
