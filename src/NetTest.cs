using System.Collections.Generic;
using UnityEngine;

public class NetTest : MonoBehaviour {

	public List<MainSpawner> spawners;
	/// <summary>
	/// Ten slots, one for each number key 0 to 9.
	/// </summary>
	private gameState[] states = new gameState[10];

	// Use this for initialization
	void Start () {
		for (int i=0; i<spawners.Count; ++i)
			spawners[i].Spawn();
	}

	void Update () {
		//Shift + a number key saves the current state into that slot.
		if (Input.GetKey("left shift")) {
			// Only the first number key pressed this frame is saved.
			for (int slot=0; slot<=9; ++slot) {
				if (Input.GetKeyDown(slot.ToString())) {
					Debug.Log("saving...");
					states[slot] = new gameState(true);
					break;
				}
			}
		}
		//Alt + a number key replays the state stored in that slot.
		if (Input.GetKey("left alt")) {
			for (int slot=0; slot<=9; ++slot) {
				// Empty slots are skipped, so an unsaved key does nothing.
				if (Input.GetKeyDown(slot.ToString()) && states[slot] != null) {
					Debug.Log("replaying...");
					states[slot].CreateReplay(-1);
					break;
				}
			}
		}
	}
}
