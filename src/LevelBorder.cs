using UnityEngine;

/// <summary>
/// Tints the border sprites with the map's background color while keeping each sprite's own alpha.
/// </summary>
public class LevelBorder : MonoBehaviour {
    public SpriteRenderer[] bg;

    // Use this for initialization
    void Start () {
        Color c = mapInfo.inst.bgColor;
        for (int i = 0; i < bg.Length; i++)
        {
            bg[i].color = new Color(c.r, c.g, c.b, bg[i].color.a);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
