/*
 * Tracks a left-mouse drag in world space and draws it as a rectangle made of four line renderers.
 * Update records the press point and follows the held button. LateUpdate then shows or hides the
 * lines and sets their endpoints.
 */
using UnityEngine;

public class boxSelector : MonoBehaviour
{
    public LineRenderer top;
    public LineRenderer right;
    public LineRenderer down;
    public LineRenderer left;

    public bool active;
    public Vector2 point1;
    public Vector2 point2;

    // Update is called once per frame
    void Update()
    {
        if (FInput.GetMouseButtonDown(0))
        {
            point1 = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
            point2 = point1;
        }
        // The box is active only while the button is held, so releasing it hides the lines in that
        // frame's LateUpdate.
        active = FInput.GetMouseButton(0);
        if (active)
        {
            point2 = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        }
    }

    private void LateUpdate()
    {
        top.enabled = active;
        right.enabled = active;
        down.enabled = active;
        left.enabled = active;
        if (active)
        {
            float p1x = point1.x;
            float p1y = point1.y;
            float p2x = point2.x;
            float p2y = point2.y;

            // Edges run corner to corner around the box, and each is shifted one unit: top left,
            // right up, down right, left down. With point1 (0,0) and point2 (10,-5), the top runs
            // from (-1,0) to (9,0).
            top.SetPositions(new Vector3[] { point1 + new Vector2(-1, 0), new Vector2(p2x, p1y) + new Vector2(-1, 0) });
            right.SetPositions(new Vector3[] { new Vector2(p2x, p1y) + new Vector2(0, 1), point2 + new Vector2(0, 1) });
            down.SetPositions(new Vector3[] { point2 + new Vector2(1, 0), new Vector2(p1x, p2y) + new Vector2(1, 0) });
            left.SetPositions(new Vector3[] { new Vector2(p1x, p2y) + new Vector2(0, -1), point1 + new Vector2(0, -1) });
        }
    }
}
