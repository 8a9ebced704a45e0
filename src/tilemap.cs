/*
 * A single shared grid. Start registers inst, allocates map and lays one background sprite per
 * cell, each parented under this object. The static GetCenter and GetTransform go through inst, so
 * they need this Start to have run first.
 */
using UnityEngine;

public class tilemap : MonoBehaviour
{
    public int resolution;
    public int width;
    public int height;
    public Vector2 origin;
    tile [,] map;
    public static tilemap inst;
    public Sprite background;

    private void Start() {
        inst = this;
        map = new tile[width,height];
        GenerateBackground();
    }

    private void GenerateTiles() {
        map = new tile[width,height];
        for (int i = 0; i < width; i ++) {
            for (int j = 0; j < height; j ++) {
                map[i,j] = new tile(i,j);
            }
        }
    }

    private void GenerateBackground() {
        for (int x = 0; x < width; x ++) {
            for (int y = 0; y < height; y ++) {
                GameObject go = spriteRef.GetSpriteObject("spriteObject");
                go.GetComponent<SpriteRenderer>().sprite = background;
                // Cells are spaced resolution apart from origin, at z 100. With origin (0,0) and
                // resolution 16, cell (2,3) lands at (32, 48, 100).
                go.transform.position = (Vector3)origin + new Vector3(x*resolution, y*resolution, 100f);
                go.transform.parent = transform;
            }
        }
    }

    public static Vector2 GetCenter(int x, int y) {
        return inst.origin + new Vector2(inst.resolution * x, inst.resolution * y);
    }

    public static Transform GetTransform() {
        return inst.transform;
    }
}
