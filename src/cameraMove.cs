/*
 * Pans the main camera to a target with tools.SmoothMainCamMove, optionally on start. After that
 * coroutine ends, it deactivates one object and then activates another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cameraMove : MonoBehaviour {
    public bool forced;
    public bool playOnStart = true;
    bool playing;
    public Vector2 target;
    public float maxSpd;
    public float minSpd = 5f;

    public GameObject activateAfterFinished;
    public GameObject deActivateAfterFinished;

    // Use this for initialization
    void Start () {
        if (playOnStart) {
            DoMove();
        }
    }

    public void DoMove()
    {
        StartCoroutine(Do());
    }

    public IEnumerator Do()
    {
        // Waiting on the nested coroutine holds back the object swap until the move coroutine
        // completes.
        yield return StartCoroutine(tools.SmoothMainCamMove(Camera.main.transform.position, target, maxSpd, minSpd, true));
        if(deActivateAfterFinished != null)
        {
            deActivateAfterFinished.SetActive(false);
        }
        if (activateAfterFinished != null)
        {
            activateAfterFinished.SetActive(true);
        }
    }

}
