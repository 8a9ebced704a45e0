/*
 * Debug tool for drawing line obstacles in a battle. Start turns off winning and losing through
 * manager.inst and runs a coroutine. While Win is held, a left-button drag places a solid line and
 * a right-button drag a fireable line, each a LineRenderer with a child EdgeCollider2D. Lines are
 * kept in creation order so that Z can undo the most recent one.
 */
using UnityEngine;
using System.Collections;

public class debugMapMaker : MonoBehaviour 
{

    public GameObject line;
    public GameObject solid;
    public GameObject fireable;

    private ArrayList lines;

	// Use this for initialization
	void Start () 
    {

        manager.inst.canWin = false;
        manager.inst.canLose = false;

        lines = new ArrayList();

        StartCoroutine(DrawLines());

	}

    private IEnumerator DrawLines()
    {
        while (true)
        {
            // Yielding on each pass keeps the outer loop from spinning within one frame while Win
            // is not held.
            yield return false;

            while (FInput.GetButton("Win"))
            {


                yield return false;
                if (FInput.GetMouseButtonDown(0))
                {
                    LineRenderer nou = Instantiate(solid).GetComponent<LineRenderer>();
                    EdgeCollider2D edg = nou.GetComponentInChildren<EdgeCollider2D>();
                    Vector2[] yes = new Vector2[2];
                    lines.Add(nou.gameObject);
                    nou.SetPosition(0, Camera.main.ScreenToWorldPoint(FInput.mousePosition));
                    nou.SetPosition(1, Camera.main.ScreenToWorldPoint(FInput.mousePosition));
                    yes[0] = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
                    yes[1] = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

                    // The drag loop yields every frame and moves the end point to the cursor until
                    // the button is released. It keeps running even if Win is let go during the
                    // drag.
                    while (!FInput.GetMouseButtonUp(0))
                    {
                        yield return false;
                        nou.SetPosition(1, Camera.main.ScreenToWorldPoint(FInput.mousePosition));
                        yes[1] = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

                    }

                    // The collider receives its two points only after release, so it does not
                    // match the drawn line while dragging.
                    edg.points = yes;

                }

                if (FInput.GetMouseButtonDown(1))
                {
                    LineRenderer nou = Instantiate(fireable).GetComponent<LineRenderer>();
                    EdgeCollider2D edg = nou.GetComponentInChildren<EdgeCollider2D>();
                    Vector2[] yes = new Vector2[2];
                    lines.Add(nou.gameObject);
                    nou.SetPosition(0, Camera.main.ScreenToWorldPoint(FInput.mousePosition));
                    nou.SetPosition(1, Camera.main.ScreenToWorldPoint(FInput.mousePosition));
                    yes[0] = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
                    yes[1] = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

                    while (!FInput.GetMouseButtonUp(1))
                    {
                        yield return false;
                        nou.SetPosition(1, Camera.main.ScreenToWorldPoint(FInput.mousePosition));
                        yes[1] = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

                    }

                    edg.points = yes;

                }

                // Undo is checked only while Win is held and no drag is in progress, because a
                // drag keeps the coroutine inside its own loop.
                if (Input.GetKeyDown(KeyCode.Z) && lines.Count > 0)
                {
                    GameObject l = ((GameObject)lines[lines.Count - 1]);
                    lines.Remove(l);
                    Destroy(l);
                }
            }
        }

    }
}
