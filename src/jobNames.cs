using UnityEngine;

/// <summary>
/// Names of the jobs, and the table of which jobs wear wide pants (indexed by job), kept on the game manager.
/// </summary>
public class jobNames : MonoBehaviour
{
	public static jobNames inst;

	public bool[] widePants;

	void Awake()
	{
		inst = this;
	}

	public static string JobName(fjob job)
	{
		return job.ToString();
	}

	public static string JobNameCaps(fjob job)
	{
		return JobName(job).ToUpper();
	}

	/// <summary>
	/// A mob job is one the job table tags with a mob sheet.
	/// </summary>
	public static bool IsMob(fjob job)
	{
		return !string.IsNullOrEmpty(fgm.GetMobName(job));
	}

	/// <summary>
	/// The job's first level-up gain of each stat.
	/// </summary>
	public static int[] GetLevelBoon(fjob job)
	{
		return jobStatInfo.GetLevelBoon(job, 1);
	}
}
