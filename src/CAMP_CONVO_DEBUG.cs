using UnityEngine;

/// <summary>
/// Starts the run with Logan and Deliah's relationship raised 20 times, to make their conversations
/// reachable.
/// </summary>
public class CAMP_CONVO_DEBUG : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < 20; i++)
        {
            gameSave.IncrementRelationship(flamChar.Logan, flamChar.Deliah);
        }
    }
}
