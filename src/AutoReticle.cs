/*
 * Draws an animated dotted outline of a circular sector around the owner. Dots run out along the
 * left edge, around the arc and back along the right edge, and the sector is aimed at the mouse.
 * Each frame DoUpdate copies angle and range into visAngle and visRange, and rebuilds the layout
 * only when angle, range, home or direction changed since the last rebuild. FindAllSpots then
 * places the pooled dots. A child AutoCone gets the same owner, home, direction, range and angle
 * but is left inactive here.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoReticle : MonoBehaviour
{
	public GameObject dotObject;
	/// <summary>
	/// Kept as a float that holds a whole number from Mathf.Floor; the loops compare int counters
	/// against it.
	/// </summary>
	private float numDots = 15;
	public float desiredSpaceBetweenDots =10;
	public float speed = 5;
	public float angle = 60;
	public float range = 100;
	private float totalLength;
	private float circumfrence;
	private float arc;
	private float actualSpaceBetweenDots;
	public bool hide_direction_lines;
	/// <summary>
	/// Pool of dot renderers that only grows; entries past numDots stay inactive.
	/// </summary>
	List <SpriteRenderer> dots = new List<SpriteRenderer>();
	Vector2 leftPoint;
	Vector2 rightPoint;
	public unit owner;
	public Vector2 direction;
	float visRange = 1;
	float visAngle = 1;
	/// <summary>
	/// The prev fields hold values captured by the last AssessRangeAndAngle, which DoUpdate
	/// compares against to detect changes.
	/// </summary>
	float prevAngle;
	float prevRange;
	Vector2 prevDirection;
	Vector2 prevHome;
	Vector3 dotScale;
	AutoCone cone;
	/// <summary>
	/// Lets DoStart run once, whether OnEnable, Start or Update reaches it first.
	/// </summary>
	bool start_done = false;
	public Vector2 defaultHome;
	// Use this for initialization
	void Start ()
	{
		DoStart ();
	}


	void DoStart(){
		if (start_done)
			return;
		start_done = true;
		dotScale = dotObject.transform.localScale;
		cone =  tools.CreateFromResources ("AutoCone").GetComponent<AutoCone> ();
		cone.transform.parent = transform;
		cone.gameObject.SetActive (false);
		AssessRangeAndAngle ();
		DoUpdate ();
	}



	void AssessRangeAndAngle(){
		prevAngle = visAngle;
		prevRange = visRange;
		prevHome = Home ();
		prevDirection = direction;

		cone.owner = owner;
		cone.home = Home ();
		cone.direction = direction;
		cone.range = range;
		cone.angle = angle;


		// With range 100, angle 60 and desired spacing 10, the arc is 2π·100·60/360 ≈ 104.7 and
		// the path is 100+100+104.7 ≈ 304.7 long. numDots is floor(304.7/10) = 30, so dots sit
		// about 10.16 apart.
		circumfrence = visRange * 2 * Mathf.PI;
		float longCircumfrence = range * 2 * Mathf.PI;
		arc = circumfrence * (visAngle / 360);
		float longArc = longCircumfrence * (angle / 360);
		totalLength = visRange * 2 + arc;
		float totalLongLength = range * 2 + longArc;
		// The dot count comes from range and angle, while the spacing uses visRange and visAngle;
		// DoUpdate sets them equal before a rebuild, so both describe the same path.
		numDots = Mathf.Floor (totalLongLength / desiredSpaceBetweenDots);

		actualSpaceBetweenDots = totalLength / numDots;

		float baseAngle = visAngle * Mathf.PI/180;

		// Edge endpoints relative to home: the aim vector at full length, turned by minus and plus
		// half the angle in radians.
		Vector2 twice = direction.normalized * visRange;
		leftPoint = tools.RotateVector (twice, -baseAngle / 2);
		rightPoint = tools.RotateVector (twice, baseAngle / 2);

		// Runs to the larger of numDots and the pool size, creating any missing dots and hiding
		// all of them, including surplus dots left from a longer earlier path.
		for (int i = 0; i < numDots || i < dots.Count; i++) {
			if (i >= dots.Count) {
				GameObject dt = Instantiate (dotObject);
				dt.transform.parent = transform;
				SpriteRenderer newDot = dt.GetComponent<SpriteRenderer> ();
				dots.Add (newDot);
			}
			dots [i].gameObject.SetActive (false);
		}
		for (int i = 0; i < numDots || i < dots.Count; i++) {
			if (i >= dots.Count) {
				GameObject dt = Instantiate (dotObject);
				dt.transform.parent = transform;
				SpriteRenderer newDot = dt.GetComponent<SpriteRenderer> ();
				dots.Add (newDot);
			}
			dots [i].gameObject.SetActive (false);
			// Scale is visRange/range clamped to 0..1, which is 1 whenever the two are equal.
			dots [i].transform.localScale= dotScale * Mathf.Clamp(visRange/range,0,1);
		}
	}


	/// <summary>
	/// Resetting visAngle and visRange to 1 makes the next DoUpdate see a change and rebuild.
	/// </summary>
	void OnDisable (){
		for (int i = 0; i < dots.Count; i++) {
			dots [i].gameObject.SetActive (false);
		}
		visAngle = 1;
		visRange = 1;
		cone.gameObject.SetActive (false);
	}
	void OnEnable (){
		if (owner == null)
			return;
		DoStart ();
		if (owner != null){
			// Aims at the mouse before rebuilding, so the first layout after enabling already
			// faces it.
			this.direction = (Vector2)camScript.GetMousePos (false) - owner.Position ();
			this.direction = this.direction.normalized;
		}

		for (int i = 0; i < dots.Count; i++) {
			dots [i].gameObject.SetActive (false);
		}
		AssessRangeAndAngle ();
		FindAllSpots ();
	}
	Vector2 Home(){
		if (owner != null) {
			return owner.Position ();
		} else {
			Debug.Log ("No owner...");
			return defaultHome;
		}
	}
	// Update is called once per frame
	void Update ()
	{
		if (owner != null)
			transform.position = owner.Position ();
		if (!start_done)
			DoStart ();
		DoUpdate ();
		
	}

	void DoUpdate(){
		visAngle = angle; 
		visRange = range;

		if (visAngle != prevAngle || visRange != prevRange || (Home().Equals(prevHome)==false) || direction.Equals(prevDirection)==false){
			AssessRangeAndAngle ();
		}
		FindAllSpots ();
		
	}

	void FindAllSpots(){

		if (dots == null)
			return;


		if (owner != null) {
			// Direction changes here, after DoUpdate's change test, so a mouse move triggers a
			// rebuild on the following frame.
			this.direction = (Vector2)camScript.GetMousePos (false) - owner.Position ();
			this.direction = this.direction.normalized;
		}

		// Offset is the fraction of one spacing travelled, so dots advance speed units per second
		// and wrap seamlessly; with speed 5 and spacing 10.16 it grows by about 0.49 per second.
		float offset = Time.timeSinceLevelLoad * (speed/actualSpaceBetweenDots) ;
		offset%=1;

		Vector2 positionDelta = Vector2.zero;
		if (owner != null) {
			positionDelta = (Vector2)transform.position - owner.Position ();
		}

		for (int d = 0; d < numDots; d++) {
			float dist = actualSpaceBetweenDots * ((float)d + (offset));
			Vector2 position = FindSpot (dist);
			float speed = this.speed;
			if (this.speed == 0) {
				speed = 1;
			}
			// A second sample a little further along gives each dot's heading for its right axis;
			// a speed of 0 is replaced by 1 so the two samples differ.
			Vector2 nextPos = FindSpot (dist + Time.deltaTime * speed);

			if (dots [d] == null)
				continue;
			dots [d].transform.position = position + positionDelta;
			dots [d].transform.right = (nextPos - position).normalized;
			dots [d].gameObject.SetActive (true);

			if (hide_direction_lines) {
				// Hides dots on the two straight edges, leaving only the arc.
				if (dist < range || dist > totalLength - range) {
					dots [d].gameObject.SetActive (false);
				}
			}
		}
	}

	Vector2 FindSpot(float d){
		// Maps a distance along the closed path to a point. Below visRange it lies on the left
		// edge, and from visRange+arc it lies on the right edge heading back to home; in between
		// it is on the arc. For visRange 100 and d 150, the arc part is 50, which gives
		// 50·2π/628.3 ≈ 0.5 radians past leftPoint.
		d = d % totalLength;
		if (d < visRange) {
			return Vector2.MoveTowards (Home(), Home() + leftPoint, d); 
		} else if (d >= visRange + arc) { //right
			d -= visRange + arc;
			return Vector2.MoveTowards (Home() + rightPoint, Home(), d); 
		} else {
			d -= leftPoint.magnitude;
			float angle = d * Mathf.PI * 2 / circumfrence;
			return Home() + tools.RotateVector (leftPoint, angle);
		}
	}
}
