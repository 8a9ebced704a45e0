/*
 * Lets a unit conjure concealing brush where it stands. While aiming, a radial reticle follows the
 * unit, and one obstacle overlap test per aim session colours it red or white. A click while
 * overlapping is refused with a sound; otherwise aiming ends. StartAbility spawns the brush below
 * the unit, tints it to the map's foliage colour and finishes the act.
 */
using UnityEngine;

[System.Serializable]
public class hideout : ability
{
	SpriteRenderer sr;
	bool checkedForOverlap = false;
	bool overlapping = false;
	float radius = 16f;
	public hideout()
	{
		name = "Hideout";
		description = "Conceal yourself in some foliage.";
	}
	public override void Reset()
	{
	}
	protected override void _CancelAim()
	{
		if (sr != null) {
			sr.GetComponent<Renderer> ().enabled = false;
		} 
		// Clearing these flags makes the next aim session run the obstacle test again.
		checkedForOverlap = false;
		overlapping = false;
	}
	public override void AimUpdate()
	{
		if (sr == null) {
			GameObject g = GameObject.Instantiate (abilityPrefabs.inst.spinReticle);
			sr = g.GetComponent<SpriteRenderer> ();
			sr.transform.position = parent.transform.position + new Vector3 (0, 8, 0);
			sr.GetComponent<radialReticle>().radius = 14f;
		}
		sr.transform.position = parent.transform.position + new Vector3 (0, 8, 0);
		sr.GetComponent<Renderer> ().enabled = true;
		if (!checkedForOverlap) {
			checkedForOverlap = true;
			Color red = new Color (0.7f, 0.2f, 0.2f, 1f);
			Color white = Color.white;
			if (Physics2D.OverlapCircle (parent.truePos, radius, (int)abilityPrefabs.inst.fullObstMask) != null) {
				overlapping = true;
				sr.GetComponent<radialReticle> ().SetColor (red);
			} else {
				overlapping = false;
				sr.GetComponent<radialReticle> ().SetColor (white);
			}
		}

		if (unit.mouseClick) {
			if (overlapping) {
				soundPlayer.PlayFromResources ("sounds/deny");
			} else {
				checkedForOverlap = false;
				overlapping = false;
				FinishAiming ();
				sr.GetComponent<Renderer> ().enabled = false;
			}
		}

	}
	public override void StartAbility()
	{
		GameObject g = GameObject.Instantiate (Resources.Load ("flora/darkbrush")) as GameObject;
		g.transform.position = parent.transform.position + new Vector3 (0, -11, 0);
		soundPlayer.PlaySound (19);
		soundPlayer.PlayFromResources ("sounds/bloom");
		Transform tr = g.transform.Find ("spr");
		if (tr != null) {
			SpriteRenderer gsr = tr.GetComponent<SpriteRenderer> ();
			// The map tint is applied only when its alpha is above 0.9; otherwise the prefab keeps
			// its own colour.
			if (gsr != null && mapInfo.inst != null && mapInfo.inst.foliageColor.a > 0.9f) {
				gsr.color = mapInfo.inst.foliageColor; 
			}
		}
		parent.FinishActAbility (true);
	}
}
