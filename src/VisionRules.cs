/*
 * Provides unit sense and sight checks through the static VisionRules.inst. The base class allows
 * everything, and VisionRules_Standard limits sensing to a distance. Public CanSense and CanSee
 * forward to overridable protected methods, and VisionRules_Standard registers itself in Awake.
 */
using UnityEngine;

public class VisionRules_Standard : VisionRules {
	public float sense_range = 128.0f;

	void Awake()
	{
		VisionRules.inst = this;
	}

	protected override bool _CanSense(unit viewer, unit target)
	{
		// Inclusive: with the default range, a target exactly 128 units away is sensed.
		return (viewer.Pos() - target.Pos()).magnitude <= sense_range;
	}
}

public class VisionRules : MonoBehaviour {
	public static VisionRules inst;

	public bool CanSense(unit viewer, unit target){return _CanSense(viewer, target);}
	protected virtual bool _CanSense(unit viewer, unit target)
	{
		return true;
	}

	public bool CanSee(unit viewer, unit target){return _CanSee(viewer, target);}
	protected virtual bool _CanSee(unit viewer, unit target)
	{
		return true;
	}
}
