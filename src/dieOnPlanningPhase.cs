using UnityEngine;

/// <summary>
/// Removes the object when the game enters the planning phase.
/// </summary>
public class dieOnPlanningPhase : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (manager.GetCurrentState() == GameState.PLANNING)
        {
            Destroy(gameObject);
        }
    }
}
