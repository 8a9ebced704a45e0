/*
 * Repeatedly moves the object to a random point within radius of its starting local position.
 */
using UnityEngine;
using System.Collections;

public class shivering : MonoBehaviour {
    public float radius = 1;
    public float timeBetweenShiver = .05f;

	// Use this for initialization
	void Start () {
	    StartCoroutine(ShiverRoutine());	
	}
	
    IEnumerator ShiverRoutine()
    {
        // The start position is captured once, so offsets never accumulate.
        Vector3 pos = transform.localPosition;

        transform.localPosition = pos + (Vector3)Random.insideUnitCircle * radius;
        while (true)
        {
            yield return new WaitForSeconds(timeBetweenShiver);
            // The extra yield waits one more frame, so each step takes at least timeBetweenShiver
            // plus a frame.
            yield return 1;
            transform.localPosition = pos + (Vector3)Random.insideUnitCircle * radius;
        }
    }
}
