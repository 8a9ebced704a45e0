/*
 * Makes the LineRenderer trace the PolygonCollider2D outline and ripple. Start builds a closed
 * loop from the collider points and gives each vertex a random frequency and phase. Update then
 * pushes each vertex in or out along its direction from the local origin.
 */
using UnityEngine;

public class WaterFoam : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		int pointLength = GetComponent<PolygonCollider2D>().points.Length + 1;
		Vector3[] points = new Vector3[pointLength];
		for(int i = 0; i < pointLength -1; i++)
		{
			Vector2 p = GetComponent<PolygonCollider2D>().points[i];
			points[i] = new Vector3(p.x, p.y, 0);
		}
		points[points.Length - 1] = points[0];
        GetComponent<LineRenderer>().positionCount = pointLength;
        GetComponent<LineRenderer>().SetPositions(points);
		baseVectors = points;
		periodMults = new float[baseVectors.Length];
		periodOffs = new float[baseVectors.Length];
		for (int i = 0; i < baseVectors.Length; i++)
		{
			periodMults[i] = Random.Range(3f, 4f);
			periodOffs[i] = Random.Range(5f, 200f);
		}
	}

	Vector3[] baseVectors;
	float[] periodMults;
	float[] periodOffs;

	float t = 0;
	
	// Update is called once per frame
	void Update () {
		t += Time.deltaTime;
		Vector3[] us = new Vector3[baseVectors.Length];
		for(int i = 0; i < baseVectors.Length; i++){
			// The closing vertex borrows vertex 0's frequency and phase, so both ends move
			// together and the loop stays shut.
			int j = i;
			if (i == baseVectors.Length - 1)
				j = 0;
			float k = Mathf.Sin(t * periodMults[j] + periodOffs[j]);
			Vector2 f = baseVectors[i];
            f = f.normalized;
			// The sine lies in [-1, 1], so a vertex at (3, 4) swings between (2.4, 3.2), one unit
			// inward, and (3.6, 4.8), one unit outward.
			us[i] = baseVectors[i] + (Vector3)f * k * 1;
		}
        GetComponent<LineRenderer>().SetPositions(us);
	}
}
