/*
 * Sets an orthographic camera's size to Screen.height divided by an even integer, so one world
 * unit spans a whole number of pixels. It picks the divisor whose size lands nearest desired, from
 * below or, with atLeastDesired, from above. It can also move the camera to pin its bottom edge,
 * left edge or top-left corner. Awake sizes the camera and registers it in a static list.
 * AllAutoAdjustToResChange reruns the sizing on each live, enabled entry. GetOrth offers a similar
 * search as a static helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class fitWithScreen : MonoBehaviour {
    /// <summary>
    /// Target orthographic size, which is half the view height in world units.
    /// </summary>
    public float desired = 32;
    public Vector2 topLeft = Vector2.zero;

    public void AdjustToResChange()
    {
        if(this.gameObject == null) { return; }
        FindOrths();
    }

    /// <summary>
    /// If the chosen divisor is below this, FindOrths leaves the camera size and position
    /// untouched.
    /// </summary>
    public int minDivision = 1;



    public bool moveBottomToSpecificHeight;
    public float bottomHeight;

    public bool moveLeftToSpecificPoint;
    public float leftPoint;


    public bool atLeastDesired;
    public bool extendFromTopLeft;


    public bool autoAdjustToResolutionChange = true;
    public Camera cam;
    private Resolution prevResolution;
    /// <summary>
    /// Filled in Awake and never pruned here; destroyed entries are skipped by the null check.
    /// </summary>
    public static List<fitWithScreen> autoAdjusters;

    public static void AllAutoAdjustToResChange()
    {
        if(autoAdjusters == null) { return; }
        foreach(fitWithScreen f in autoAdjusters)
        {
            if(f == null || f.isActiveAndEnabled == false) { continue; }
            f.AdjustToResChange();
        }
    }



    void Awake()
    {
        cam = GetComponent<Camera>();

        float start_orth = cam.orthographicSize;

        // find cam ortho
        float camWidthToHeight = (float)Screen.width / (float)Screen.height;
        FindOrths();

        // Shifting by diff down and diff times aspect right keeps the top-left corner fixed. For
        // example, a size change from 20 to 24 at 16:9 moves the camera by about (+7.1, -4).
        if(extendFromTopLeft)
        {
            float diff = cam.orthographicSize - start_orth;
            transform.localPosition += new Vector3(camWidthToHeight * diff, -diff);
        }

        if (autoAdjustToResolutionChange) {
            if (autoAdjusters == null) { autoAdjusters = new List<fitWithScreen>(); }
            autoAdjusters.Add(this);
        }
    }

	void Start () {
        // Places the camera so world point topLeft sits at the screen's top-left. The
        // centre-to-corner offset is measured with the current camera.
        if(topLeft != Vector2.zero)
        {
            Camera cam = GetComponent<Camera>();
            Vector3 topScreenAnchor = cam.ScreenToWorldPoint(new Vector3(0, Screen.height));
            Vector3 center = cam.ScreenToWorldPoint(new Vector3(Screen.width/2f, Screen.height/2f));
            Vector2 offset = (topScreenAnchor - center);

            float z = transform.localPosition.z;
            transform.localPosition = (Vector3)topLeft - (Vector3)offset;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
        }
    }
    void FindOrths()
    {
        prevResolution = Screen.currentResolution;

        // Tries divisors 2, 4, and so on up to 498. By default it takes the first size at or below
        // desired; with atLeastDesired it keeps the last size still at or above desired. For
        // example, with height 1080 and desired 32, the default gives 31.76 (divisor 34) and
        // atLeastDesired gives 33.75 (divisor 32).
        float bestOrth = Screen.height/2;
        int bestDivision = 0;
        for(int i = 2; i < 500; i += 2)
        {
            float ortho = (float)Screen.height / (float)i;
            if (ortho <= desired)
            {
                if (atLeastDesired == false)
                {
                    bestDivision = i;
                    bestOrth = ortho;
                }
                break;
            }
            else if(ortho >= desired && atLeastDesired)
            {
                bestOrth = ortho;
                bestDivision = i;
            }
        }
        // When no divisor qualifies, bestDivision stays 0, so any minDivision of 1 or more leaves
        // the camera alone.
        if (bestDivision < minDivision)
        {
            return;
        }
        GetComponent<Camera>().orthographicSize = bestOrth;

        // Adding the size puts the bottom edge at bottomHeight. Adding size times aspect puts the
        // left edge at leftPoint.
        if(moveBottomToSpecificHeight)
        {
            gameObject.transform.position = new Vector3(
                gameObject.transform.position.x,
                bottomHeight + GetComponent<Camera>().orthographicSize,
                gameObject.transform.position.z);
        }
        if(moveLeftToSpecificPoint)
        {
            float ratio = (float)Screen.width / (float)Screen.height;
            gameObject.transform.position = new Vector3(
                leftPoint + GetComponent<Camera>().orthographicSize * ratio,
                gameObject.transform.position.y,
                gameObject.transform.position.z);
        }
    }
    /// <summary>
    /// Tries divisors 2 to 49, stepping by 1 when splitFracs is set. It returns the first size at
    /// or below desired, or with atLeast the last size above it. It falls back to the integer
    /// Screen.height/2. For example, with height 720, desired 32 and splitFracs, it returns 31.3,
    /// or 32.7 with atLeast.
    /// </summary>
    public static float GetOrth(float desired, bool atLeast = false, bool splitFracs = false)
    {
        float worstOrth = Screen.height / 2;
        float bestOrth = Screen.height / 2;
        int step = 2;
        if (splitFracs) { step = 1; }
        for (int i = 2; i < 50; i += step)
        {
            float ortho = (float)Screen.height / (float)i;
            if (ortho >= desired)
            {
                bestOrth = ortho;
            }
            if (ortho <= desired)
            {
                if (atLeast) { return bestOrth; }
                worstOrth = ortho;
                break;
            }
        }
        return worstOrth;
    }


    void Update(){}
}
