/*
 * Places four colored sprite strips just outside the map bounds read from manager, and tags their
 * child colliders as map edges. Start positions them once, and Update repositions them whenever
 * either bound changes.
 */
using UnityEngine;

public class boundShadow : MonoBehaviour
{
    public Color boundColor = Color.black;
    public SpriteRenderer right;
    public SpriteRenderer up;
    public SpriteRenderer left;
    public SpriteRenderer down;
    /// <summary>
    /// Bounds last applied by Adjust, compared every frame to detect a change.
    /// </summary>
    private Vector2 top;
    private Vector2 low;
    // Start is called before the first frame update
    void Start()
    {
        Adjust();
        
        // GetComponentInChildren also searches the strip's own object, so a collider there is
        // tagged too.
        right.GetComponentInChildren<Collider2D>().gameObject.tag = "edgeOfMap";
        up.GetComponentInChildren<Collider2D>().gameObject.tag = "edgeOfMap";
        left.GetComponentInChildren<Collider2D>().gameObject.tag = "edgeOfMap";
        down.GetComponentInChildren<Collider2D>().gameObject.tag = "edgeOfMap";
    }

    void Adjust()
    {
        top = manager.topBound;
        low = manager.lowBound;

        // Strips are pushed outward by the right strip's x scale; with width 5 and top.x 100, the
        // right strip is centered at x 105. All strips sit at z -25.
        float width = right.transform.localScale.x;
        right.transform.position = new Vector3(top.x + width, 0, -25);
        up.transform.position = new Vector3(0, top.y + width, -25);
        left.transform.position = new Vector3(low.x - width, 0, -25);
        down.transform.position = new Vector3(0, low.y - width, -25);

        right.color = boundColor;
        up.color = boundColor;
        left.color = boundColor;
        down.color = boundColor;
    }

    // Update is called once per frame
    void Update()
    {
        if (top != manager.topBound || low != manager.lowBound)
        {
            Adjust();
        }
    }
}
