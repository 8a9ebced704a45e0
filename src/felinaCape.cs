/*
 * Attaches itself to the body drawer of the object named felina once that object exists, then
 * plays or pauses a particle system to match the unit's movement. The sprite renderer is switched
 * off on every late update, so only the particles show.
 */
using UnityEngine;

public class felinaCape : MonoBehaviour
{

    public Sprite[] frames;
    float frameT = 0.5f;
    Vector2 prevPos;
    float t;
    int currentFrame = 0;
    bool b;
    SpriteRenderer sr;
    Transform parent;
    unit u;
    public ParticleSystem ps;
    // Use this for initialization
    void Start ()
    {
        frameT = 0;
        sr = GetComponent<SpriteRenderer>();
	}

    // Update is called once per frame
    void Update ()
    {
		// The name lookup repeats each frame until a parent is found and stops afterwards.
		if(parent == null && GameObject.Find("felina") != null)
        {
            u = GameObject.Find("felina").GetComponent<unit>();
            parent = u.drawer.drawBody;
            transform.parent = parent;
            transform.localPosition = new Vector3(0, 0, -0.1f);
        }
	}


    private void LateUpdate()
    {
        if(u != null)
        {
            if (u.moving)
                ps.Play();
            else
                ps.Pause();
        }
        sr.enabled = false;
    }

}
