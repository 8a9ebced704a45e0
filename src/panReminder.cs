/*
 * Shows this object's renderer until the main camera moves while no menu or cutscene is active,
 * then hides it for good.
 */
using UnityEngine;

public class panReminder : MonoBehaviour {
    bool panned;
    Vector2 prevPos;
    bool firstUpdate = true;
    // Use this for initialization
    void Start() {
        transform.position = (Vector2)Camera.main.transform.position;
    }

    // Update is called once per frame
    void Update () {
        if(firstUpdate) {
            firstUpdate = false;
            prevPos = (Vector2)Camera.main.transform.position;
            // Moves the object to the world point under the bottom-left screen corner, as seen by
            // the UI camera.
            transform.position = (Vector2)uiCam.UICam().ScreenToWorldPoint(new Vector3(0f,0f,0));
        }

        GetComponent<Renderer>().enabled = (!panned && !manager.MenuOrCutscene());
        if(!manager.MenuOrCutscene() && (Vector2)Camera.main.transform.position != prevPos) {
            // The flag is never cleared, so the object stays hidden once any pan happens.
            panned = true;
        }

        prevPos = (Vector2)Camera.main.transform.position;
    }
}
