/*
 * Spawns a copy of prefab at this object's position, parented to it, every timeBetweenPrefabs
 * seconds, starting immediately.
 */
using UnityEngine;

public class prefabGenerator : MonoBehaviour {

    float t;
    public GameObject prefab;
    public float timeBetweenPrefabs = .5f;

    void Update() {
        t -= Time.deltaTime;
        if (t <= 0) {
            t += timeBetweenPrefabs;
            GameObject p = Instantiate(prefab);
            p.transform.position = transform.position;
            p.transform.parent = transform;
        }
    }
}
