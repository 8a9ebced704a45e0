/*
 * Spins a ring of dots around this object. Start spawns numDots copies of dotObject under
 * dotHolder, evenly spaced at radius. Update rotates unrounded positions kept in truePositions,
 * then writes them to the dots, optionally snapped. A radius change rescales the ring and clears
 * dot trails.
 */
using UnityEngine;

public class radialReticle : MonoBehaviour {
	public GameObject dotObject;
	public GameObject toParent;
	
	public int numDots = 10;
	public float radius = 50;
	public float degreesPerSecond = 10;
	public float dotScale = 1;
	SpriteRenderer[] dots;

	Vector2[] truePositions;

	public unit parent;
	
	float t;
	public GameObject dotHolder;
	public bool deactivateDotHolderOnStart;

	jumpDots jd;
	float prevRadius;
	/// <summary>
	/// Lets callers create the holder before Start, which reuses it.
	/// </summary>
	public void AssignDotHolder() {
		if (dotHolder == null) {
			dotHolder = new GameObject("dotHolder");
			dotHolder.transform.parent = transform;
		}
	}
	void Start () {
		if ( dotHolder == null ) {
			dotHolder = new GameObject("dotHolder");
		}
		if ( deactivateDotHolderOnStart ) {
			dotHolder.SetActive(false);
		}
		dotHolder.transform.parent = transform;
		dotHolder.transform.localPosition = Vector3.zero;
		dots = new SpriteRenderer[numDots];
		truePositions = new Vector2[numDots];
		for ( int i = 0; i < numDots; i++ ) {

			dots[i] = Instantiate(dotObject).GetComponent<SpriteRenderer>();
			dots[i].transform.parent = dotHolder.transform;
			// The angle uses integer division: with 7 dots the angles are 0, 51, 102, 154 and so
			// on.
			dots[i].transform.localPosition = (Vector3) (new Vector2(radius,0)).Rotate(i*360/numDots);
			truePositions[i] = (new Vector2(radius,0)).Rotate(i*360/numDots);
			dots[i].gameObject.layer = gameObject.layer;
		}
		prevRadius = radius;

		jd = GetComponentInChildren<jumpDots>();
		if ( jd != null ) {
			jd.parent = parent;
		}
	}

	Vector2 def = new Vector2(-10000,0);

	public void SetColor( Color c ) {
		if ( dots == null ) {
			return;
		}
		for ( int i = 0; i < dots.Length; i++ ) {
			dots[i].color = c;
		}
	}

	public Color GetColor() {
		if ( dots == null || dots.Length < 1 ) {
			return Color.clear;
		}
		return dots[0].color;
	}
	public void ClearTrails() {
		if ( dots == null ) {
			return;
		}
		for ( int i = 0; i < numDots; i++ ) {
			if ( i >= dots.Length ) {
				return;
			}
			if ( dots[i] == null ) {
				// Stops at the first missing dot instead of skipping it.
				return;
			}
			if ( dots[i].GetComponent<spawnerBlipEffect>() != null ) {
				dots[i].GetComponent<spawnerBlipEffect>().ClearAll();
			}
		}
	}
	void Update () {
		for ( int i = 0; i < numDots; i++ ) {
			Vector2 prev = truePositions[i];
			// Rotating the stored unrounded position avoids drift from rotating snapped positions.
			// This frame's change also becomes the BlipPointer direction.
			truePositions[i] = truePositions[i].Rotate(degreesPerSecond*unit.dt());
			BlipPointer bp = dots[i].GetComponent<BlipPointer>();
			if ( bp != null ) {
				bp.explicitDirection = true;
				bp.direction = truePositions[i]-prev;
			}

			if ( radius != prevRadius ) {
				truePositions[i] = truePositions[i].normalized*radius;
				if ( dots[i].GetComponent<spawnerBlipEffect>() != null ) {
					dots[i].GetComponent<spawnerBlipEffect>().ClearAll();
				}
			} 
			if ( snap ) {
				dots[i].transform.localPosition = tools.RoundVector( truePositions[i],0 );
			} else {
				dots[i].transform.localPosition = tools.DoVector( truePositions[i],0);	
			}
			// Update resets every dot's color here, so a color from SetColor lasts only until the
			// next Update unless overrideColor supplies newColor.
			Color c = new Color(1,1,1,0.7f);
			if ( overrideColor ) {
				c = newColor;
			}
			dots[i].GetComponent<SpriteRenderer>().color = c;
		}
		prevRadius = radius;
	}
	public bool snap = true;
	public bool overrideColor;
	public Color newColor;
	void LateUpdate () {
	}
}
