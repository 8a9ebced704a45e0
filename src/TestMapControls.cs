using UnityEngine;

/// <summary>
/// The controls shown on the multiplayer test map (NetGamesClient's test mode).
/// </summary>
public class TestMapControls : MonoBehaviour
{
	public static TestMapControls inst;

	void Awake()
	{
		inst = this;
	}

	/// <summary>
	/// Puts the controls back as a test starts: the player commands team 0 as client 0.
	/// </summary>
	public void FullReset()
	{
		player.inst.team = 0;
		player.inst.cid = 0;
	}
}
