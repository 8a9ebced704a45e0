/*
 * MakePath asks this object's Pathfinder for points from start to end and draws red debug segments
 * between consecutive points for 100 seconds; a null result draws nothing.
 */
using UnityEngine;

public class testPath : MonoBehaviour
{
    public Vector2 start;
    public Vector2 end;
    public bool testOnStart = true;

    public void MakePath() {
        Vector2 [] pathPoints = GetComponent<Pathfinder>().GetVectorArray(start, end);
        if (pathPoints != null) {
            for (int i = 1; i < pathPoints.Length; i ++) {
                Debug.DrawLine(new Vector3(pathPoints[i-1].x, pathPoints[i-1].y, 0), new Vector3(pathPoints[i].x, pathPoints[i].y, 0), Color.red, 100f);
            }
        }
    }
}
