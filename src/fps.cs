/*
 * Shows the average frame rate in a TextMesh. Holding Win and pressing FastForward toggles it,
 * attaching it to the UI camera or, if there is none, to the main camera. A second instance
 * destroys itself when inst already points elsewhere.
 */
using UnityEngine;

public class fps : MonoBehaviour {

    int num;
    float timer;
    public TextMesh self;
    int avg;
    bool active;

    int b = 4;

    public static fps inst;

	void Awake()
    {
        if(inst != null && inst != this)
        {
            Destroy(gameObject);
        }
    }

    void Activate()
    {
        Camera cam = uiCam.UICam();
        gameObject.layer = 5;
        if (cam == null)
        {
            cam = Camera.main;
            gameObject.layer = 0;
        }
        transform.parent = cam.transform;
        Vector2 pos = cam.ScreenToWorldPoint(new Vector3(5, Screen.height - 5, 0));
        transform.localPosition = new Vector3(pos.x, pos.y, 10);
        active = true;

    }

    // Update is called once per frame
    void Update () {

        int a = Mathf.CeilToInt(1 / Time.deltaTime);     
        self.text = "" + avg;

        if(uiCam.UICam()!=null)
        {
            transform.position = uiCam.UICam().transform.position + new Vector3(64, 64, 10);
        }

        GetComponent<Renderer>().enabled = active;

        if(FInput.GetButton("Win") && FInput.GetButtonDown("FastForward"))
        {
            active = !active;
            if(active)
            {
                Activate();
            }
        }

        num++;
        timer -= Time.deltaTime;
        if(timer<0)
        {
            // Frames are counted over windows of about half a second, and timer overshoots below
            // zero, so the real elapsed time is .5 - timer: 31 frames with timer at -0.01 give 31
            // / 0.51 ≈ 61. timer starts at 0, so the first frame closes a window at once.
            avg =  Mathf.RoundToInt(num / (.5f-(timer)));
            timer = .5f;
            num = 0;
        }

	}
}
