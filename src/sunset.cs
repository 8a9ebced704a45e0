/*
 * Fades one shared material's _Color through the colors array in order and stops on the last
 * color. Awake copies the first renderer's material into one instance used by every renderer.
 * Update moves the color toward colors[num] by unit.dt() * lerpSpeed and advances num when within
 * .03. num starts at 1, so the array needs at least two colors.
 */
using UnityEngine;

public class sunset : MonoBehaviour {
    public Color[] colors;
    public MeshRenderer[] rends;
    private Material m;
    private Color c;
    int num = 1;

    public float lerpSpeed = 0.005f;

    void Awake()
    {
        m = new Material(rends[0].material);
        m.SetColor("_Color", colors[0]);
        foreach(var r in rends)
        {
            r.material = m;
        }
        c = colors[0];
    }

	// Update is called once per frame
	void Update () {
	    m.SetColor("_Color", c);
        c = tools.MoveColorTowards(c, colors[num], unit.dt() * lerpSpeed);
        if(tools.ColorDistance(c, colors[num]) <= .03f)
        {
            if(num < colors.Length-1)
            {
                num++;
            }
        }
	}
}
