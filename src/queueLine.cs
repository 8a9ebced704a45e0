/*
 * Draws a line through the parent unit's queued order positions. It is shown only for units on the
 * player's team, and its alpha fades toward maxAlpha or minAlpha depending on selection.
 */
using UnityEngine;

public class queueLine : MonoBehaviour {
	public unit parent;
	Transform orderHolder;
	LineRenderer lr;
	Color c;
	float alpha;
	int prevNum = 0;
	public float maxAlpha = 0.75f;
	public float minAlpha = 0.15f;
	void Awake () {
		lr = GetComponent<LineRenderer>();
		orderHolder = new GameObject("orderHolder").transform;
		orderHolder.parent = transform;
		c = lr.startColor;
		lr.useWorldSpace = true;
	}

	void LateUpdate () {
	}

	void LateUpdate2 () {
		if ( parent == null || parent.team != player.Team() ) {
			lr.enabled = false;
			orderHolder.gameObject.SetActive(false);
			alpha = 0;
			return;
		}
		// With nothing queued, the line stays enabled but fades to transparent.
		if ( parent.queuePoints <= 0 ) {
			lr.enabled = true;
			alpha = tools.FloatMoveTo(alpha,0,unit.dt()*10);
			c = new Color(c.r,c.g,c.b,alpha);
			lr.startColor = c;
			lr.endColor = c;
			return;
		}
		SetPoints();
		lr.enabled = true;
		orderHolder.gameObject.SetActive(player.inst.selected == parent);
		if ( player.inst.select == parent ) {
			alpha = tools.FloatMoveTo(alpha,maxAlpha,unit.dt()*10);
		} else {
			alpha = tools.FloatMoveTo(alpha,minAlpha,unit.dt()*10);
		}
		c = new Color(c.r,c.g,c.b,alpha);
		lr.startColor = c;
		lr.endColor = c;
	}
	void SetPoints() {
		order[] o = parent.queue;
		// Positions are rewritten only when queuePoints changes. Each point sits at z = y × 0.01 +
		// 1, so y 50 gives 1.5.
		if ( prevNum != parent.queuePoints ) {
			prevNum = parent.queuePoints;
			Vector3[] v = new Vector3[prevNum];
			lr.positionCount = prevNum;
			for ( int i = 0; i < prevNum; i++ ) {
				v[i] = (Vector3)o[i].position + new Vector3(0,0,o[i].position.y*0.01f+1);
			}
			lr.SetPositions(v);
		}
	}
}
