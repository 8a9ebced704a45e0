/*
 * Moves the object to a screen-fraction position in world space, rounded, keeping its own z.
 */
using UnityEngine;

public class adjustForCamera : MonoBehaviour {

    public float xPercent, yPercent;
    
    void Start()
    {
        var camPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * xPercent, Screen.height * yPercent, 0));

        transform.position = tools.RoundVector(camPos, transform.position.z);
    }

}
