/*
 * Draws a circle of dots around a unit showing grid cells it can reach or see. Awake builds a
 * fixed pool of dot sprites once. ConfigureGrid is a coroutine that hides every dot, refreshes the
 * child LineOfSight, then walks grid coordinates within radius and places one pooled dot on each
 * cell that passes the filter. LateUpdate fades placed dots in through the shared ccolor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class enemyMoveGrid : MonoBehaviour {
    public unit watching;
    public float radius = 64;
    private GameObject gridObject;
    private int numBlips = 0;
    public LineOfSight los;
    Vector2 prevPos;
    Sprite bl;
    Color ccolor;

    public static Coroutine current;
    void Awake() {
        MakeGrid();
    }


    void MakeGrid() {
        gridObject = new GameObject("gridObject");
        gridObject.transform.parent = transform;
        gridObject.transform.localPosition = new Vector3(0, 0, 0);

        // A pool of 3000 dots is made once so redrawing the grid only moves and enables existing
        // sprites.
        gridBlips = new SpriteRenderer[3000];
        numBlips = 0;
        bl = Resources.Load<Sprite>("2blip");
        ccolor = new Color(1, 1, 1, 0);
        for (int i = 0; i < gridBlips.Length; i++) {
            var blip = Instantiate(spriteRef.inst.spriteObject).GetComponent<SpriteRenderer>();
            blip.color = ccolor;
            blip.transform.parent = gridObject.transform;
            blip.sprite = null;
            blip.transform.localScale = Vector3.one*2;

           // Each dot gets a child highlight on the "highlights" layer, tinted white at alpha 0.1.
           var highlight = Instantiate(spriteRef.inst.spriteObject).GetComponent<SpriteRenderer>();
            highlight.color = ccolor;
            highlight.transform.parent = blip.transform;
            highlight.transform.localScale = Vector3.one;
            highlight.gameObject.layer = LayerMask.NameToLayer("highlights");
            Color color = ccolor;
            color.a = 0.1f;
            highlight.color = color;
            blip.enabled = false;

            gridBlips[numBlips] = blip;
            numBlips++;
        }
    }
    float gridAlpha;
    SpriteRenderer[] gridBlips;

    public void ClearTrails() {
        // Delegates to the radialReticle on the same object.
        GetComponent<radialReticle>().ClearTrails();
    }


    public IEnumerator ConfigureGrid(bool vision) {


        int count = 0;
        // Every dot is hidden first, so an early exit below leaves no old grid showing.
        for (int i = 0; i < gridBlips.Length ; i++) {
            gridBlips[i].sprite = null;
            gridBlips[i].enabled = false;
        }

        float bdist = radius / 50;
        if (bdist < 8) {
            bdist = 8;
        }
        int loop = 0;

        // The refresh's returned collider is used below as the visible area for OverlapPoint
        // tests.
        var poco = GetComponentInChildren<LineOfSight>().DoRefresh();
        yield return 1;
        ccolor = new Color(1, 1, 1, 0);
        Gridmap gm = Gridmap.inst;

        if (gm == null || gridObject == null) {
            yield break;
        }

        // Starts from the grid coordinate nearest the lower-left corner of the square that bounds
        // the circle.
        Coord2 origin = gm.ClosestCoord(gridObject.transform.position + new Vector3(-radius, -radius));

        if (origin == null) {
            yield break;
        }


        Coord2 cursor = new Coord2(origin.x, origin.y);

        // Cells across the square, e.g. radius 64 with a cell size of 16 gives 8, so the inclusive
        // loops cover 9 columns.
        int gmDiameterX = (int)(radius * 2 / gm.res.x);
        int gmDiameterY = (int)(radius * 2 / gm.res.y);

        for (int x = origin.x; x <= origin.x + gmDiameterX; x++) {
            for (int y = origin.y; y <= origin.y + gmDiameterY; y++) {

                loop++;
                // Yields a frame every 300 cells in vision mode and every 500 otherwise, spreading
                // the scan over several frames.
                if (loop % 300 == 0) {
                    if (vision) {
                        yield return 1;
                    }
                }

                if (loop % 500 == 0 && !vision ) {
                    yield return 1;
                }

                cursor.x = x;
                cursor.y = y;
                Vector3 v = (Vector3)gm.CoordToVector(cursor);
                float dist = Vector2.Distance(v, gridObject.transform.position);

                // Cells outside the circle are skipped, with 0.2 of slack for cells right on its
                // edge.
                if (dist > radius + 0.2f) {
                    continue;
                }


                // Vision mode keeps cells inside the line-of-sight area, and under poor visibility
                // only lit ones; movement mode keeps unblocked cells.
                if (vision) {
                    if (!poco.OverlapPoint(v)) {
                        continue;
                    }


                 if (mapInfo.inst.poorVisibility == true) { if (lightCollider.InLight(v) == false) { continue; }  }



                } else {

                    if (gm.GetGridFromCoord(cursor).blocked) {
                        continue;
                    }
                }

                SpriteRenderer sr = gridBlips[count];


                sr.transform.parent = gridObject.transform;
                v.z = transform.position.z;
                sr.transform.position = v;

                sr.sprite = bl;
                sr.enabled = true;
                count++;

            }
        }

        // Dots not reached by count in this pass are hidden.
        for (int i = count; i < gridBlips.Length; i++) {
            gridBlips[i].sprite = null;
            gridBlips[i].enabled = false;
        }
    }

    void LateUpdate() {
        // ConfigureGrid resets ccolor to alpha 0, so newly placed dots fade toward alpha 0.2 at
        // rate 7 per second.
        ccolor = Color.Lerp(ccolor, new Color(1, 1, 1, 0.2f), Time.deltaTime*7);
        for (int i = 0; i < gridBlips.Length; i++) {
            if (gridBlips[i].sprite != null) {
                gridBlips[i].color = ccolor;
            }
        }
    }
}
