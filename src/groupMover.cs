/*
 * Lets the player drag every living own-team unit inside a circle around the cursor. Pickup
 * collects the units and their offsets from the cursor. LateUpdate then carries them along, either
 * by writing truePos directly or, with exactPath, through pooled physics bodies that leave
 * waypoints behind. Releasing the button runs SetDown, which lands each unit in its own coroutine
 * and waits on a shared counter before dragging can start again.
 */
using UnityEngine;
using System.Collections;

public class groupMover : MonoBehaviour {
	public float radius = 64;
	/// <summary>
	/// Fixed capacity of 1000 slots; entries line up by index with dragSims.
	/// </summary>
	public unit[] currentlyDragging;
	int numDragging;
	public bool dragging;
	public bool exactPath;

	GameObject dragSimPrefab;
	public Rigidbody2D[] dragSims;
	public static groupMover inst;
	radialReticle rr;

	bool settingDown;
	/// <summary>
	/// Static, so the count is shared by every groupMover instance.
	/// </summary>
	static int numSettingDown;

	public static bool Active () {
		return inst != null && inst.gameObject.activeInHierarchy;
	}
	void Awake () {
		inst = this;
		rr = GetComponent<radialReticle>();
		currentlyDragging = new unit[1000];
		numDragging = 0;
		dragSims = new Rigidbody2D[1000];
		dragSimPrefab = Resources.Load<GameObject>("unitDragSimulator");
	}

	void Update () {
		if(!dragging && FInput.GetMouseButtonDown(1)) {
			MassReset();
		}
		if(!dragging && FInput.GetMouseButtonDown(0)) {
			Pickup();
		}
		if(dragging && FInput.GetMouseButtonUp(0)) {
			StartCoroutine(SetDown());
		}
	}

	void MassReset () {

		Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, radius, abilityPrefabs.inst.justHitBoxMask);
		foreach(Collider2D c in cols) {
			// Hitbox colliders are children of the unit, so the unit is read from the parent.
			unit u = c.transform.parent.GetComponent<unit>();
			if(u == null)
				continue;
			if(u.Dead())
				continue;
			if(u.team != player.Team())
				continue;

			u.Reset(false);
		}
	}

	void LateUpdate () {
		rr.radius = radius;
		if(dragging)
			rr.degreesPerSecond = 65;
		else
			rr.degreesPerSecond = 10;
		if(dragging && !settingDown) {
			int j = 0;
			// j counts null slots too, so it stays equal to the array index shared with dragSims.
			foreach(unit u in currentlyDragging) {	
				if(u == null)	
					j++;
				else {
					if(exactPath) {
						if(u.spendingLeft <= 0) {
							StartCoroutine(SetDownUnit(u));
							// Units that run out of movement are landed early and their slot
							// cleared; SetDown later passes the null, which SetDownUnit ignores.
							currentlyDragging[j] = null;
						}
						dragSims[j].MovePosition(((Vector2)transform.position) + u.groupMoveDisplace);
						u.truePos = (Vector2)dragSims[j].transform.position;
						
						// Drops a new waypoint whenever the body is 5 or more units from the last
						// queued point, for example at (3, 4) from (0, 0).
						if((u.truePos-(Vector2)u.LastQueuePoint().position).magnitude >= 5)
							u.DirectBlipsTo(u.truePos, true);
					}
					else {
						u.truePos = (Vector2)transform.position + u.groupMoveDisplace;
					}
					u.SetDrawBodyY(tools.FloatMoveTo(u.drawer.drawBodyHeight, 15, unit.dt()*150));
					u.drawer.SetOpacity(0.25f, false);
					j ++;
				}
			}
		}
			
		Vector2 mouse = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		transform.position = mouse;
	}

	public IEnumerator SetDown () {
		settingDown = true;
		
		for(int i = 0; i < numDragging; i ++) {
				StartCoroutine(SetDownUnit(currentlyDragging[i]));
				yield return 1;
		}
		while(numSettingDown > 0)
			yield return 1;
		settingDown = false;
		numDragging = 0;
		dragging = false;
	}  


	public IEnumerator SetDownUnit (unit u) {
		if(u == null)
			yield break;
		numSettingDown ++;

		Vector3 scale = u.transform.localScale;
		// Moves the scale toward (x, 1, 1) at 55 per second before landing; the saved scale is
		// restored at the end.
		while(u.transform.localScale != new Vector3(scale.x, 1, 1)) {
			u.transform.localScale = Vector3.MoveTowards(u.transform.localScale, new Vector3(scale.x, 1, 1), unit.dt()*55);
			yield return 1;
		}

		Debug.Log(u);
		if(!exactPath) {
			// Without exactPath no route was built while dragging, so the unit pathfinds to its
			// drop point here.
			yield return StartCoroutine(u.PathfindBlipsTo(u.truePos, true, false, null, false));
		}
		while(true) {
			u.drawer.drawBodyHeight = tools.FloatMoveTo(u.drawer.drawBodyHeight, 7, unit.dt()*150);
			if(u.drawer.drawBodyHeight <= 7.5f)
				break;
			yield return 1;
		}
		while(u.transform.localScale != scale) {
			u.transform.localScale = Vector3.MoveTowards(u.transform.localScale, scale, unit.dt()*55);
			yield return 1;
		}
		u.drawer.groupDragging = false;
		// Snaps truePos to the end of the unit's queued path.
		u.truePos = u.LastQueuePoint().position;
		numSettingDown --;
	}


	public void Pickup () {
		dragging = true;
		numDragging = 0;
		Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, radius, abilityPrefabs.inst.justHitBoxMask);
		foreach(Collider2D c in cols) {
			unit u = c.transform.parent.GetComponent<unit>();
			
			if(u == null)
				continue;
			if(u.Dead())
				continue;
			if(u.team != player.Team())
				continue;
			if(u.spendingLeft <= 0)
				continue;
			u.drawer.groupDragging = true;
			currentlyDragging[numDragging] = u;
			if(exactPath) {
				if(dragSims[numDragging] == null)
					dragSims[numDragging] = Instantiate(dragSimPrefab).GetComponent<Rigidbody2D>();
				dragSims[numDragging].transform.position = u.truePos;
			}
			numDragging ++;
			u.groupMoveDisplace = u.truePos - (Vector2)transform.position;
		}

		// Clears the tail so slots from a previous, larger pickup don't stay in the LateUpdate
		// loop.
		for(int i = numDragging; i < currentlyDragging.Length; i ++) {
			currentlyDragging[i] = null;
		}
	}
}
