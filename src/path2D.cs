/*
 * Holds a waypoint path and hands its points out one at a time through a cursor; once the cursor
 * reaches the last slot, end is returned. Optimize drops waypoints that a circle of the given
 * radius can pass straight from the last kept one, tested against the obstacle mask. It then
 * writes end into the last slot.
 */
using UnityEngine;

public class path2D {

	public Vector2[] points;
	public int numPoints;

	public Vector2 start;
	public Vector2 end;

	LayerMask obstmask = (LayerMask)131072;

	int currentPoint = 0;

	public bool isNull = false;

	public bool HasNextPoint(){
		if(currentPoint >= numPoints){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns points[cursor] and advances. With numPoints 3, the calls return points[0], points[1]
	/// and then end, after which HasNextPoint is false.
	/// </summary>
	public Vector2 NextPoint(){
		if(currentPoint+1 >= numPoints){
			currentPoint = numPoints;
			return end;
		}
		currentPoint++;
		return points[currentPoint-1];
	}

	public Vector2 SeeNextPoint(){
		if(currentPoint+1 >= numPoints){
			return end;
		}
		return points[currentPoint];
	}

	/// <summary>
	/// Appends num copies of v, growing both the array and numPoints by num.
	/// </summary>
	public void AddPoints(Vector2 v, int num){

		Vector2[] newPointSet = new Vector2[numPoints + num];

		for(int i = 0; i < numPoints; i++){
			newPointSet[i] = points[i];
		}

		for(int i = numPoints; i < newPointSet.Length; i++){
			newPointSet[i] = v;
			numPoints++;
		}


		points = newPointSet;
	}

	public void Optimize(float radius = 6){

		obstmask = abilityPrefabs.inst.fullObstMask;

		if(numPoints <= 2){return;}
		Vector2 currentPoint = points[0];
		Vector2 previousPoint = points[0];
		int newPointCounter = 1;
		// Kept waypoints are written back into the front of points. A point is kept as the last
		// one reachable before a cast from currentPoint hits an obstacle, or when currentPoint
		// lies within 5 units of one.
		for(int i = 1; i < numPoints; i++){
			Vector2 nextPoint = points[i];
			RaycastHit2D hit = Physics2D.CircleCast(currentPoint, radius, nextPoint-currentPoint, (nextPoint-currentPoint).magnitude, (int)obstmask);
			if(hit.collider != null || Physics2D.OverlapCircle(currentPoint, 5, (int)obstmask) != null){
				points[newPointCounter] = previousPoint;
				newPointCounter++;
				currentPoint = previousPoint;
			}
			previousPoint = nextPoint;
		}
		// One more slot is counted for end, which is written into the last slot below after the
		// count is capped at the array length.
		newPointCounter++;
		numPoints = newPointCounter;

		for(int i = 1; i < numPoints; i++){
			if(i >= points.Length){break;}
			Vector3 v1 = new Vector3(points[i-1].x, points[i-1].y, -50);
			Vector3 v2 = new Vector3(points[i].x, points[i].y, -50);
			Debug.DrawLine(v1, v2, Color.yellow, 5f);
		}

		if(numPoints > 0){
			if(numPoints > points.Length){
				numPoints = points.Length;
			}
			points[numPoints-1] = end;
		}else{
			isNull = true;
		}
	}
}
