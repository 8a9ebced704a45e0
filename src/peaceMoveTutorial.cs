/*
 * Runs a coroutine on a camera. It waits out any cutscene, moves the camera to a fixed point, sets
 * its orthographic size and spawns a mouse bound to this camera. It then shows a movement tooltip,
 * and once the avatar's true position enters trigger1 it shows an interaction tooltip. It ends
 * when the next cutscene starts.
 */
using UnityEngine;
using System.Collections;

public class peaceMoveTutorial : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Tutorial());
    }

    public Collider2D trigger1;

    IEnumerator Tutorial() {
        // A frame and 0.1 s pass before fgm.cutscene is first read.
        yield return 1;
        yield return new WaitForSeconds(0.1f);
        while (fgm.cutscene) {
            yield return 1;
        }
        Camera cam = GetComponent<Camera>();
        transform.position = new Vector3(2000, 0, -400);
        cam.orthographicSize = fitWithScreen.GetOrth(uiCam.desired);
        (Instantiate(Resources.Load("newMouse")) as GameObject).GetComponent<replacementMouse>().overrideCamera = GetComponent<Camera>();
        yield return 1;
        while (fgm.cutscene) {
            yield return 1;
        }
        yield return new WaitForSeconds(0.15f);
        yield return 1;
        yield return 1;
        Tooltip.Set("Peaceful Areas", "This is a peaceful area. \nMove around by clicking the ground or using the arrow keys.");
        // Polled every frame with the avatar's true position, not its drawn transform.
        while (!trigger1.OverlapPoint(peacefulAvatar.inst.TruePos())) {
            yield return 1;
        }
        Tooltip.Set("Peaceful Areas", "Interact with characters by walking close to them and clicking the interaction button.\nYou can also use the space bar!");
        // Keeps the coroutine alive until a cutscene begins; the second tooltip is not cleared
        // here.
        while (!fgm.cutscene) {
            yield return 1;
        }
    }
}
