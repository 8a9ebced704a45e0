using UnityEngine;

public class SystemCursorCam : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    /// <summary>
    /// Runs just before this camera culls, so the cursor is placed before the frame is drawn.
    /// </summary>
    void OnPreCull()
    {
        if (systemMenu.Inst() != null)
        {
            systemMenu.Inst().SetCursorPosition();
        }
    }
}
