/*
 * Activates the listed objects a set number of frames after Start, counting down framesToDelay
 * inside a coroutine.
 */
using UnityEngine;
using System.Collections;

public class delayEnable : MonoBehaviour
{
    public GameObject[] toEnableOnStart;
    public int framesToDelay = 2;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DoStart());
    }

    public IEnumerator DoStart()
    {
        // Each pass yields one frame, so the default 2 activates the objects two frames after
        // Start; zero or less activates them within Start itself.
        while(framesToDelay > 0)
        {
            framesToDelay--;
            yield return true;
        } 

        for(int i = 0; i < toEnableOnStart.Length; i++)
        {
            toEnableOnStart[i].SetActive(true);
        }

        yield break;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
