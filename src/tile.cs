/*
 * A grid cell holding its coordinates and an obstacle flag. AddSprite creates a new sprite object
 * at tilemap's GetCenter point for (x, y), with z 0, and parents it under the tilemap, which
 * requires tilemap.inst to be set.
 */
using UnityEngine;

public class tile : MonoBehaviour
{
    public bool obstacle;
    public int x;
    public int y;
    SpriteRenderer thisSprite;
    int numSprites;

    public tile(int X, int Y){
        x = X;
        y = Y;
    }

    public void AddSprite(Sprite spr, int zLayer) {
        thisSprite = new GameObject("tileSprite").AddComponent<SpriteRenderer>();
        thisSprite.transform.position = SpritePosition(zLayer);
        thisSprite.transform.parent = tilemap.GetTransform();
        thisSprite.sprite = spr;
    }

    Vector3 SpritePosition(int zLayer) {
        return tilemap.GetCenter(x,y);

    }
}
