/*
 * Snapshots the main camera into a render texture on demand and fades a RawImage out afterwards.
 * Set renders one frame and raises the fade value to 1; Update drains it at one unit per second
 * and records the manager's phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExecuteSlideEffect : MonoBehaviour
{
    RawImage im;
    public RenderTexture ren;
    int prevPhase;
    float a;

    public static ExecuteSlideEffect inst;

	// Use this for initialization
	void Awake ()
    {
        inst = this;
        im = GetComponent<RawImage>();
        prevPhase = manager.GetCurrentState();
        a = 0;
        im.color = new Color(1, 1, 1, a);
	}

    public void Set()
    {
        Camera.main.targetTexture = ren;
        Camera.main.Render();
        Camera.main.targetTexture = null;
        transform.localPosition = Vector3.zero;
        a = 1;
    }
	
	// Update is called once per frame
	void Update ()
    {
        a -= Time.deltaTime * 1f;
        if (a < 0)
            a = 0;
        if (manager.GetCurrentState() == manager.ACTING && prevPhase == manager.PLAYER)
        {

        }
        else
            Camera.main.targetTexture = null;

        prevPhase = manager.GetCurrentState();
        // At a = 1 the tint is opaque white; at a = 0.5 it is halfway toward clear black.
        im.color = Color.Lerp(Color.white, new Color(0, 0, 0, 0), (1 - a));
	}
}
