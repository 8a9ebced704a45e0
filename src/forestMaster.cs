/*
 * Keeps a grid of tree cells over a rectangle and spawns spruce prefabs into every cell not
 * flagged in noTree. The static API is backed by the single instance set in Awake. Callers flag
 * cells empty with DestroyOverlap, then start placement with SetTrees and poll Done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class forestMaster : MonoBehaviour {

    public GameObject[] spruces;
    public static forestMaster inst;

    public Vector2 origin;
    public Vector2 dimension;
    public Vector2 tileDim;

    int width;
    int height;
    public bool[,] noTree;

    static bool done;

    void Awake()
    {
        inst = this;
        // Cell counts round down, e.g. a 1000 by 640 area with 64 by 64 tiles gives 15 by 10
        // cells.
        width = Mathf.FloorToInt(dimension.x / tileDim.x);
        height = Mathf.FloorToInt(dimension.y / tileDim.y);
        noTree = new bool[width, height];

    }

    // Use this for initialization
    void Start () {

    }

    public static void SetTrees()
    {
        inst.StartCoroutine(inst.LocalSetTrees());
        // The coroutine has already run up to its first yield when done is cleared here; it sets
        // done to true only after its last column.
        done = false;

    }

    public IEnumerator LocalSetTrees()
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (!noTree[x, y])
                {
                    Vector2 pos = origin + new Vector2(x * tileDim.x + tileDim.x / 2, y * tileDim.y + tileDim.y / 2);
                    // Only cells inside the manager bounds, widened by 256 to the left, right and
                    // below and by 192 above, get a tree.
                    if(tools.BetweenVectors(pos, manager.lowBound - new Vector2(256, 256), manager.topBound + new Vector2(256, 192)))
                    {
                        GameObject temp = Instantiate(spruces[Random.Range(0, spruces.Length - 1)], pos + new Vector2(Random.Range(-tileDim.x / 2 + 4, tileDim.x / 2 - 4), Random.Range(-tileDim.y / 2 + 4, tileDim.y / 2 - 4)), Quaternion.identity);
                        temp.transform.parent = transform;
                    }
                }
            }
            yield return true;
        }
        done = true;
    }

    public static void DestroyOverlap(Vector2 center, float radius, bool b = false)
    {
        inst.LocalDestroyOverlap(center, radius, b);
    }

    public static bool Done()
    {
        return done;
    }

    public void LocalDestroyOverlap(Vector2 center, float radius, bool b)
    {
        center.y -= 48;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (!noTree[x,y])
                {
                    Vector2 pos = origin + new Vector2(x * tileDim.x + tileDim.x / 2, y * tileDim.y + tileDim.y / 2);
                    // Subtracting the tile diagonal widens the test: with 64 by 64 tiles (about
                    // 90.5) and radius 50, every cell whose center lies within about 140.5 of the
                    // shifted center is cleared.
                    if((pos - center).magnitude - tileDim.magnitude < radius)
                    {
                        noTree[x, y] = true;
                    }
                }
            }
        }
    }
}
