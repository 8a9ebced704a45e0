/*
 * Generate caches this object's plainsSprites, plus the grid map and bounds from its
 * battleGenerator. It also reseeds Unity's global Random with locSeed, so random draws that follow
 * repeat for the same seed.
 */
using UnityEngine;

public class plainsMaker : MonoBehaviour
{
    public int seed;

    public Color bgColor;

    private Vector2 bound;

    private Gridmap gMap;

    public int numFences;
    public int minFenceLength;
    public int maxFenceLength;

    public GameObject horFence;
    public GameObject verFence;

    private plainsSprites ps;

    public void Generate(int locSeed) {
        ps = GetComponent<plainsSprites>();

        gMap = GetComponent<battleGenerator>().gMap;
        seed = locSeed;
        // InitState resets the global generator shared by all code using UnityEngine.Random.
        Random.InitState(seed);

        bound = GetComponent<battleGenerator>().bound;
    }
}
