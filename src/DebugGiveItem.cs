using UnityEngine;

public class DebugGiveItem : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Adds one item to the caravan as soon as this object starts.
        fgm.GetCaravan().AddItem(new propellos());
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
