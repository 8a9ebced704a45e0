using UnityEngine;

/// <summary>
/// A job looked up by its name.
/// </summary>
public class jobVal
{
	public fjob job;

	/// <summary>
	/// The name is matched whatever its case; an unknown name throws.
	/// </summary>
	public static jobVal GetJob(string name)
	{
		jobVal jv = new jobVal();
		jv.job = (fjob)System.Enum.Parse(typeof(fjob), name, true);
		return jv;
	}
}
