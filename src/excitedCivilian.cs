/*
 * Makes a civilian hop on its own. After a random delay, it repeats numHops short raises of the
 * drawn body height, then waits timeBetweenHops before the next set.
 */
using UnityEngine;
using System.Collections;

public class excitedCivilian : MonoBehaviour {
    peaceDrawer pd;
    public float timeBetweenHops = 3;
    public float hopUp = 0.2f;
    public float hopDown = 0.2f;

    public float hopHeight = 2;
    public int numHops = 2;
    void Start () {
        pd = GetComponent<peaceDrawer>();
        StartCoroutine(Routine());
	}
	
    IEnumerator Routine() {


        // The first wait is random up to one full cycle, 3 + 2 × 0.4 = 3.8 seconds with the
        // defaults, so civilians hop out of step.
        yield return new WaitForSeconds(Random.Range(0,timeBetweenHops+(hopUp+hopDown)*numHops));

        while (true) {
            // The resting height is read again each cycle and restored after every hop.
            float originalHeight = pd.drawBodyHeight;
            for (int i =0; i < numHops; i++) {
                pd.drawBodyHeight = originalHeight + hopHeight;

                yield return new WaitForSeconds(hopUp);
                pd.drawBodyHeight = originalHeight;

                yield return new WaitForSeconds(hopDown);
            }

            yield return new WaitForSeconds(timeBetweenHops);

        }
    }
}
