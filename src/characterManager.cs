/*
 * Holds per-character setup tables indexed by the flamChar value. Its static lookups build
 * charValues from those tables, find mob stat overrides by name, and read eye positions from
 * prefabs.
 */
using UnityEngine;


public class characterManager:MonoBehaviour
{
	public flamChar example;

	public fjob [] beginningJobs;


	[System.Serializable]
	public class PrevClassSet
	{
		public fjob [] prevJobs;
	}
	public PrevClassSet [] prevJobs;
	public int [] hairTypes;
	public Color [] hairColors;
	public Color [] skinColors;
	public Sprite [] customTorso;
	public string [] mobNames;

	public mobStat [] mobStats;

	public static characterManager inst;

	public static mobStat GetOverrideMobStat(string mobname)
	{
		if(inst == null)
			return null;

		foreach(mobStat s in inst.mobStats)
		{
			// Matching ignores case; the method returns null if the singleton is not set or if
			// nothing matches.
			if(s.name.ToLower() == mobname.ToLower())
				return s;
		}
		return null;
	}


	public static charValues GetCharValues(flamChar fc)
	{
		characterManager cm = inst;
		// Characters past the end of beginningJobs get null. The hair and skin arrays are indexed
		// without a check, so they must be at least as long.
		if((int)fc >= cm.beginningJobs.Length)
		{
			return null;
		}

		charValues cv = new charValues();
		int i = (int) fc;
		cv.beginningJob = cm.beginningJobs[i];
		cv.hairType = cm.hairTypes[i];
		cv.hairColor = cm.hairColors[i];
		cv.skinColor = cm.skinColors[i];
		if(cm.prevJobs != null && cm.prevJobs.Length > i)
		{
			cv.prevJobs = cm.prevJobs[i].prevJobs;
		}
			
		Sprite [] s = Resources.LoadAll<Sprite>("bodySets/chars/body_" + fc.ToString());
		// A custom body needs at least two sprites: the first is the front and the second is the
		// back.
		if(s != null && s.Length > 1)
		{
			cv.customFront = s[0];
			cv.customBack = s[1];
		}

		cv.mob = false;
		cv.mobName = string.Empty;
		if(cm.mobNames.Length > i)
		{
			// An explicit mob name longer than one character wins; otherwise a mob beginning job
			// supplies the name.
			if(cm.mobNames[i].Length > 1)
			{
				cv.mob = true;
				cv.mobName = cm.mobNames[i];
			}
			else if(jobNames.IsMob(cm.beginningJobs[i]))
			{
				cv.mob = true;
				cv.mobName = jobNames.JobName(cm.beginningJobs[i]);
			}
		}

		return cv;
	}

	public static Vector2 GetEyePosition(flamChar fc)
	{
		GameObject g = Resources.Load<GameObject>("dialogue/newChars/details_" + fc.ToString().ToLower());
		if(g == null)
			return new Vector2(12,-10);

		return g.GetComponent<CharDetails>().eyePosition;
	}
}
