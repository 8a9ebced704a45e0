using UnityEngine;

/// <summary>
/// Makes the companion follow whoever used the interaction spot, as soon as this object starts.
/// </summary>
public class ira_encounter_enable : MonoBehaviour
{
    //When Aggregor activates, this activates Ira.
    public enablerDisabler interactSpot;
    public comradeAI iraAI;
    // Start is called before the first frame update
    void Start()
    {
        iraAI.following = true;
        // Reads justUsed only once, at Start, so this object must be enabled after the spot is
        // used.
        iraAI.toFollow = interactSpot.justUsed;
    }
}
