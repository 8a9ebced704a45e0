/*
 * Holds class tiles, sprites and colours set in the inspector; it runs in edit mode, but its
 * per-frame update does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class classUpgradeScreen : MonoBehaviour {
	public jobTile[] allClasses;
	public Sprite[] allSprites;
	public Color[] colors;
	public bool randomizeColors;
	public Color lineColor = Color.white;

	void Update () {
	}
}
