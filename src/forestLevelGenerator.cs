/*
 * Carves a path of clearings through a grid of trees, scatters enemy units along it, and waits for
 * the trees to be placed before building colliders. Generate places start and end points on
 * opposite sides of origin. It then random-walks an eraser cursor that marks tree cells empty
 * through forestMaster.DestroyOverlap, steering it from beyond the start to the start, then to the
 * end, then beyond the end. It grows a bounding box over everything erased and hands the padded
 * box to manager. Finally it runs forestMaster.SetTrees and polls forestMaster.Done once per
 * frame. loadingScreen.levelIsGenerating stays true from Start until the last step of Generate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class forestLevelGenerator : MonoBehaviour {

    public GameObject allyGen;

    public GameObject unit;
    public int maxEnemies;

    public Vector2 origin;
    public Vector2 bound;

    public float minEraserRadius;
    public float maxEraserRadius;
    public float maxEraserDistance;

    public float minStartEndDistance;
    public float maxStartEndDistance;

    public float clearingRate = 1;

    public LayerMask obstMask;


    public int seed;

    Vector2 startPos;
    Vector2 endPos;

    void Awake()
    {

    }

    // Use this for initialization
    void Start () {
        loadingScreen.done = false;
        loadingScreen.levelIsGenerating = true;
        StartCoroutine(Generate());
	}

    public IEnumerator Generate()
    {
        // Seeds Unity's random generator from the current millisecond, so layouts differ between
        // runs.
        Random.InitState(System.DateTime.Now.Millisecond);
        // startPos lies in a random direction from origin, at a distance between
        // minStartEndDistance and maxStartEndDistance.
        startPos = origin + Random.insideUnitCircle.normalized * Random.Range(minStartEndDistance, maxStartEndDistance);
        // The direction to endPos is the reverse of startPos weighted three times, plus a random
        // unit vector. A unit vector can tilt a length-3 vector by at most asin(1/3), about 19.5
        // degrees, so endPos lands on the far side of origin.
        endPos = origin + ((origin - startPos).normalized * 3 + Random.insideUnitCircle.normalized).normalized * Random.Range(minStartEndDistance, maxStartEndDistance);
        // This only marks grid cells as treeless; trees are spawned later by SetTrees, so erasing
        // here destroys no objects.
        forestMaster.DestroyOverlap(startPos, maxEraserRadius, true);
        forestMaster.DestroyOverlap(endPos, maxEraserRadius, true);

        int phase = 0;


        // After the swap startPos is the lower point, which the facingUp test below compares
        // against.
        if (startPos.y > endPos.y)
        {
            Vector2 temp = endPos;
            endPos = startPos;
            startPos = temp;
        }

        // The walk starts 1.3 times as far from origin as startPos, e.g. origin (0,0) and startPos
        // (100,0) give a cursor at (130,0), and it finishes at the matching point past endPos.
        Vector2 cursor = origin + (startPos - origin) * 1.3f;
        int errorFlag = 0;

        int spawnedUnits = 0;

        // top and low start as the corners of the box spanning startPos and endPos, and each
        // eraser circle widens them.
        Vector2 top = startPos;
        Vector2 low = startPos;
        if (top.x < endPos.x)
        {
            top.x = endPos.x;
        }
        else
        {
            low.x = endPos.x;
        }
        if (top.y < endPos.y)
        {
            top.y = endPos.y;
        }
        else
        {
            low.y = endPos.y;
        }

        // Ends when the cursor is within minEraserRadius of the point past endPos, or after 500
        // steps; nothing in the loop yields, so the whole walk runs within one frame.
        while ((cursor - (origin + (endPos - origin) * 1.3f)).magnitude > minEraserRadius && errorFlag < 500)
        {
            errorFlag++;
            float rad = Random.Range(minEraserRadius, maxEraserRadius);

            if (cursor.x + rad > top.x)
            {
                top.x = cursor.x + rad;
            }
            if(cursor.y + rad > top.y)
            {
                top.y = cursor.y + rad;
            }
            if (cursor.x - rad < low.x)
            {
                low.x = cursor.x - rad;
            }
            if (cursor.y - rad < low.y)
            {
                low.y = cursor.y - rad;
            }

            // Each step erases a circle of the random radius rad at the cursor before the cursor
            // moves.
            forestMaster.DestroyOverlap(cursor, rad);

            bool preempt = false;

            if (!preempt)
            {
                // The chance of a directed step grows with the fourth power of the distance from
                // origin: half of maxEraserDistance gives 0.5^4 = 0.0625, the full distance gives
                // 1. After 350 steps every step is directed.
                if (errorFlag > 350 || Random.value < Mathf.Pow((cursor - origin).magnitude / maxEraserDistance, 4))
                {
                    // Phases 0, 1 and 2 move the cursor by at most rad toward startPos, endPos and
                    // then the point past endPos, snapping to each target and advancing once
                    // within minEraserRadius.
                    switch (phase)
                    {
                        case 0:
                            if((cursor-startPos).magnitude<minEraserRadius)
                            {
                                cursor = startPos;
                                phase = 1;
                            }
                            else
                            {
                                cursor = Vector3.MoveTowards(cursor, startPos, rad);
                            }
                            break;
                        case 1:
                            if ((cursor - endPos).magnitude < minEraserRadius)
                            {
                                cursor = endPos;
                                phase = 2;
                            }
                            else
                            {
                                cursor = Vector3.MoveTowards(cursor, endPos, rad);
                            }
                            break;
                        case 2:
                            if ((cursor - (origin + (endPos - origin) * 1.3f)).magnitude < minEraserRadius)
                            {
                                cursor = origin + (endPos - origin) * 1.3f;
                                phase = 3;
                            }
                            else
                            {
                                cursor = Vector3.MoveTowards(cursor, origin + (endPos - origin) * 1.3f, rad);
                            }
                            break;
                        case 3:
                            preempt = true;
                            break;
                    }
                }
                else
                {
                    // Otherwise the cursor takes an undirected step of exactly rad.
                    cursor += Random.insideUnitCircle.normalized * rad;
                }
            }
            else
            {
                cursor += Random.insideUnitCircle.normalized * rad;

            }

            if (spawnedUnits < maxEnemies)
            {
                // Enemies spawn only where the cursor is more than twice as far from startPos as
                // from endPos, that is, near the end.
                if((endPos-(Vector2)cursor).magnitude*2<((Vector2)cursor - startPos).magnitude)
                {
                    // For distance d to endPos the spawn chance is 1 - d / maxStartEndDistance,
                    // e.g. 0.75 at a quarter of that maximum, and zero beyond it.
                    if (Random.value * maxStartEndDistance > ((Vector2)cursor-endPos).magnitude)
                    {
                        GameObject g = Instantiate(unit);
                        // Placed within half the eraser radius of the cursor, so inside the circle
                        // just cleared.
                        g.transform.position = cursor + Random.insideUnitCircle * Random.Range(0, rad * .5f);
                        g.GetComponent<unit>().repMan = enemiesPresent.GetMan(Random.Range(0, 50000));
                        // Units placed below startPos face up.
                        g.GetComponent<unit>().facingUp = g.transform.position.y < startPos.y;
                        g.GetComponent<unit>().team = 1;
                        spawnedUnits++;
                    }
                }

            }

            //run camera to clearing
            Camera.main.transform.position = new Vector3(startPos.x, startPos.y, -150);
        }

        // Removes obstacle colliders around both endpoints, which the grid flags alone do not
        // touch.
        foreach (Collider2D c in Physics2D.OverlapCircleAll(startPos, maxEraserRadius, obstMask))
        {
            Destroy(c.gameObject);
        }
        foreach (Collider2D c in Physics2D.OverlapCircleAll(endPos, maxEraserRadius, obstMask))
        {
            Destroy(c.gameObject);
        }

        if (errorFlag > 490)
        {
            Debug.Log("LOTS OF ERRORS");
        }

        // The ally group spawns on the start clearing.
        GameObject allies = Instantiate(allyGen);
        allies.transform.position = startPos;

        // Pads the explored box by 72 units on every side before passing it to manager.
        top.x += 72;
        top.y += 72;
        low.x -= 72;
        low.y -= 72;
        manager.SetTopLow(top, low);

        // Tree placement filters positions by manager.lowBound and manager.topBound, so it runs
        // after SetTopLow.
        forestMaster.SetTrees();
        // Yields once per frame until the tree coroutine has finished its last column.
        while(!forestMaster.Done())
        {
            yield return true;
        }
        // Grid colliders are built only after all trees exist.
        Gridmap.GetGridMap().AutoCreateColliderTest();


        loadingScreen.levelIsGenerating = false;
    }
}
