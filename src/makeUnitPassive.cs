using UnityEngine;

public class makeUnitPassive : MonoBehaviour {


	public gruntAI ai;
	// Use this for initialization
	void Start ()
	{
		// Requires ai to be assigned in the scene, or Start throws.
		ai.passive = true;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
