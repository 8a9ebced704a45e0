/*
 * Paints a 16 by 16 grid of palette indices into a new point-filtered texture and shows it on the
 * RawImage. Refresh must be called after editing data, and each byte must be a valid index into
 * colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetitIcon : MonoBehaviour {

	public Color[] colors;

	[HideInInspector]
	public byte[,] data = new byte[16, 16];
	
	private RawImage img;

	void Awake() {
		img = GetComponent<RawImage>();
	}

	public void Refresh() {
		// The first index of data is x and the second is y, with y 0 as the texture's bottom row.
		Texture2D nt = new Texture2D(data.GetLength(0), data.GetLength(1));
		nt.filterMode = FilterMode.Point;
		for (int ix = 0; ix < data.GetLength(0); ix ++) {
			for (int iy = 0; iy < data.GetLength(1); iy ++) {
				byte b = data[ix, iy];
				nt.SetPixel(ix, iy, colors[b]);
			}
		}
		nt.Apply();
		img.texture = nt;
	}
}
