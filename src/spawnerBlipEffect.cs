using UnityEngine;

/// <summary>
/// The three trails behind a moving blip.
/// </summary>
public class spawnerBlipEffect : MonoBehaviour
{
	public TrailRenderer trail1;
	public TrailRenderer trail2;
	public TrailRenderer trail3;

	/// <summary>
	/// Wipes the trails, so a jump of the blip leaves no streak.
	/// </summary>
	public void ClearAll()
	{
		trail1.Clear();
		trail2.Clear();
		trail3.Clear();
	}
}
