/*
 * Registers lights in a static array and lets any point be tested for light. Each light shrinks or
 * grows its scale toward 0 or 1 according to active. A light counts only while casting, and its
 * reach is its collider radius times its current x scale.
 */
using UnityEngine;

public class lightCollider : MonoBehaviour {
    public static lightCollider[] allLight;
    public static int numLights;

    public float radius;
    public bool active = true;
    bool prevActive = true;
    public float lerpSpeed = 12;

    void Awake()
    {
        radius = GetComponent<CircleCollider2D>().radius;
    }

    void Start()
    {
        // A fresh array is made whenever the count is 0. lightingEngine.Awake resets the count, so
        // each scene's lights register from index 0.
        if (numLights == 0)
        {
            allLight = new lightCollider[1000];
        }
        // Lights beyond index 990 remove this component and are not registered, so at most 991
        // entries are filled out of the 1000 slots.
        if (numLights > 990) { Destroy(this); return; }
        allLight[numLights] = this;
        numLights += 1;
        lightingEngine.RequestLampCircle(this);
    }

    

    void Update()
    {
        if (!active)
        {

            // Inactive lights shrink toward zero scale rather than switching off at once; at
            // lerpSpeed 12 most of the shrink happens within a fraction of a second.
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * lerpSpeed);
        } else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * lerpSpeed);
        }
    }

    public bool Casting()
    {
        // A light stops casting once its scale has almost reached zero.
        return transform.localScale.magnitude > 0.01f;
    }

    public float CastRadius()
    {
        // For example, radius 5 at scale 0.5 reaches 2.5 units.
        return radius * transform.localScale.x;
    }

    public static bool InLight(Vector2 v)
    {
        for (int i = 0; i < numLights; i ++)
        {
            // Destroyed lights, inactive objects and lights that have shrunk away are ignored.
            if (allLight[i] == null || !allLight[i].gameObject.activeInHierarchy || !allLight[i].Casting()) { continue; }
            if (allLight[i].CastRadius() > (v - (Vector2)allLight[i].transform.position).magnitude)
            {
                return true;
            }
        }
        return false;
    }
}
