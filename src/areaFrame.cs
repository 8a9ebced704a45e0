/*
 * Tints every child sprite and particle system to frameColor at start, and sets the particle start
 * size to 40. In the editor, Update reapplies the colour each frame so inspector changes show
 * while playing.
 */
using UnityEngine;

public class areaFrame : MonoBehaviour
{

    private void Start()
    {
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
        {
            sr.color = frameColor;
        }
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            var main = ps.main;
            main.startColor = frameColor;
            Debug.Log("Shrinking clouds because they're too big.");
            main.startSize = 40f;
        }
    }

    private void Update()
    {
        // Builds outside the editor keep only the colours set in Start.
        if (!Application.isEditor)
        {
            return;
        }

        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
        {
            sr.color = frameColor;
        }
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            ps.startColor = frameColor;
        }

    }

    public bool overrideMainCamera;

    //Color information
    public Color frameColor = Color.white;
}
