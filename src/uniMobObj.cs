/*
 * Keeps up to 100 sprite renderers of a unit and makes them blink after a hit. HitFlash starts a
 * colour flash on each renderer through flashManager and sets a count of blink cycles, which
 * FlashUpdate plays out each frame.
 */
using UnityEngine;

public class uniMobObj : MonoBehaviour {

    private SpriteRenderer[] allRenderers;
    private int numRenderers;

    void Awake() {
        allRenderers = new SpriteRenderer[100];
        numRenderers = 0;
    }

    public void AddRenderer(SpriteRenderer r) {
        // Renderers past the 100th are dropped.
        if (numRenderers >= allRenderers.Length)
            return;
        allRenderers[numRenderers] = r;
        numRenderers++;
    }

    public SpriteRenderer[] GetRenderers() {
        // Returns the whole 100-slot array; only the first NumRenderers slots are filled.
        return allRenderers;
    }

    public int NumRenderers() {
        return numRenderers;
    }
    private int flashes;
    private float hitFlash;

    void Update() {
        FlashUpdate();
    }

    void FlashUpdate() {
        // Each 0.15 s cycle shows the renderers until under 0.07 s remain, then hides them. E.g.
        // HitFlash(2) plays three cycles (flashes 2, 1, 0); the branch below then shows them again
        // and sets -2 so the blinking stops.
        if (flashes >= 0) {
            hitFlash -= unit.fdt();
            if (hitFlash < 0.07)
                Visible(false);
            else
                Visible(true);
            if (hitFlash < 0) {
                hitFlash += 0.15f;
                flashes--;
            }
        } else if (flashes > -2) {
            Visible(true);
            flashes = -2;
        }
    }

    private void Visible(bool v) {
        for (int q = 0; q < numRenderers; q++) {
            allRenderers[q].enabled = v;
        }
    }

    public void HitFlash(int num) {
        flashes = num;
        hitFlash = 0.15f;
        for (int q = 0; q < numRenderers; q++) {
            flashManager.StartFlash(allRenderers[q], 3, 0.05f, 0.05f);
        }
    }
}
