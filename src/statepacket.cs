using UnityEngine;

/// <summary>
/// Holds no state and does nothing each frame.
/// </summary>
public class statepacket : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}

	// Update is called once per frame
	void Update()
	{
	
	}
}
