/*
 * Coroutine effect that waits 0.35 s, then for about 0.2 s widens and spreads a growing stack of
 * copies of beamObj. Each frame every beam's x scale grows and its x offset alternates side by
 * index. New copies are spawned further down, one per 0.0005 s of elapsed time, while fewer than
 * 100 exist. Copies share beamObj's parent and are not destroyed here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FireWeapon_Prototype : doRoutine {
    public GameObject beamObj;

    public override IEnumerator Do()
    {
        float time = 0.2f;
        float dist = 0;
        float scale = 0.6f;
        List<GameObject> beams = new List<GameObject>();

        yield return new WaitForSeconds(0.35f);

        float tPerBeam = 0.0005f;
        float t = 0;
        float dPerBeam = 4f;
        int numBeams = 100;

        beams.Add(beamObj);

        Vector3 cursor = beamObj.transform.localPosition;
        while (true)
        {
            // t falls by the frame time, and the spawn loop then adds beams until t is back above
            // 0. At 60 fps that is about 34 beams per frame, so the cap is reached within a few
            // frames.
            yield return 1;
            t -= Time.deltaTime;
            if (time > 0)
            {
                time -= Time.deltaTime;
            }
            else
            {
                yield break;
            }
            scale += Time.deltaTime * 0.25f;
            dist += Time.deltaTime * 0.35f;
            Vector3 ls = beamObj.transform.localScale;
            ls.x = scale;
            // Even indices, including beamObj at 0, go to +dist/2 and odd ones to -dist/2. Only x
            // changes, so the vertical stacking set from cursor is kept.
            for (int i = 0; i < beams.Count; i++)
            {
                float newX;
                if (i % 2 == 0) { newX = dist / 2f; }
                else { newX = 0f - dist / 2f; }
                Vector3 newLoc = beams[i].transform.localPosition;
                newLoc.x = newX;
                beams[i].transform.localPosition = newLoc;
                beams[i].transform.localScale = ls;
            }
            if (beams.Count < numBeams)
            {
                while (t < 0)
                {
                    t += tPerBeam;
                    cursor += new Vector3(0, -dPerBeam, 0);
                    GameObject g = Instantiate(beamObj);
                    beams.Add(g);
                    g.transform.parent = beamObj.transform.parent;
                    g.transform.localPosition = cursor;
                }
            }
        }
    }
}
