/*
 * Scrolls an object at a constant velocity and wraps it around. Update moves a private position,
 * truePos, scaled by a smoothed time factor. Once truePos passes the chosen threshold on one axis,
 * it jumps by returnVector. LateUpdate then copies truePos to the transform, rounded when snap is
 * set.
 */
using UnityEngine;

public class LoopAround : MonoBehaviour {

    public Vector2 velocity;
    public enum Threshold { lowX, highX, lowY, highY };
    public Threshold thresh;
    public float threshAmount;
    public Vector2 returnVector;
    public bool snap;
    /// <summary>
    /// Unrounded position, kept apart from the transform so snapping never feeds back into the
    /// motion.
    /// </summary>
    Vector3 truePos;
    public float timeScaleDuringPlanning = 1;
    float ts = 1;

	void Start () {
        truePos = transform.localPosition;
	}
	

	void Update () {

        float newTs = 1;
        // The factor becomes timeScaleDuringPlanning whenever a manager exists and its state is
        // anything other than planning.
        if (manager.inst != null && manager.GetCurrentState() != manager.gameState.planning) { newTs = timeScaleDuringPlanning; }
        // ts eases toward newTs through tools.FloatMoveTo rather than switching at once.
        ts = tools.FloatMoveTo(ts, newTs, Time.deltaTime * 1);
        truePos += (Vector3)velocity*Time.deltaTime*ts;
        float checkvalue = truePos.x;
        switch (thresh)
        {
            case (Threshold.lowX): checkvalue = truePos.x;            
                if (checkvalue <= threshAmount) { DoReturn(); }
                break;
            case (Threshold.highX): checkvalue = truePos.x;
                // Example: threshAmount 100 and returnVector (-200,0) take x from 100.5 to -99.5;
                // if returnVector does not carry the position back past the threshold, it jumps
                // again every frame.
                if (checkvalue >= threshAmount) { DoReturn(); }
                break;
            case (Threshold.lowY): checkvalue = truePos.y;
                if (checkvalue <= threshAmount) { DoReturn(); }
                break;
            case (Threshold.highY): checkvalue = truePos.y;
                if (checkvalue >= threshAmount) { DoReturn(); }
                break;
        }
	}

    private void LateUpdate()
    {
        if (snap) { transform.localPosition = tools.RoundVector(truePos, transform.localPosition.z); }
        else { transform.localPosition = truePos; }
    }

    void DoReturn()
    {
        truePos += (Vector3)returnVector;
    }
}
