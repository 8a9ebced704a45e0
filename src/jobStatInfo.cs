/*
 * Reads per-job stat tables from fgm.GetJobArray. Column 0 holds the five starting stats, and
 * columns 1 to 5 hold per-level gains that repeat every five levels.
 */
using UnityEngine;

[ExecuteInEditMode]
public class jobStatInfo : MonoBehaviour {

	public static int[] GetStartingStats(fjob jobType)
    {
		int[,] arry = fgm.GetJobArray(jobType);

		return new int[] {
			arry[0, 0],
			arry[1, 0],
			arry[2, 0],
			arry[3, 0],
			arry[4, 0]
		};
	}

	public static int[] GetLevelBoon(fjob jobType, int toLevel)
	{
		// Maps a level to a gain column in the range 1 to 5: level 7 uses column 2, and level 10
		// uses column 5.
		int arryLevel = toLevel % 5;

		if (arryLevel == 0)
			arryLevel = 5;

		//get starting stats
		int[,] stats = fgm.GetJobArray(jobType);		

		return new int[] {
			stats[0, arryLevel],
			stats[1, arryLevel],
			stats[2, arryLevel],
			stats[3, arryLevel],
			stats[4, arryLevel]
		};
    }

	public static int[] GetLevelBoonSum(fjob jobType, int fromLevel, int toLevel)
    {
		int[] arry = new int[5];
		// Sums the gains for levels fromLevel+1 through toLevel. Going from 3 to 6 adds columns 4,
		// 5 and 1, and toLevel <= fromLevel returns all zeros.
		for(int i = fromLevel+1;i <= toLevel; i++)
        {
			int[] s = jobStatInfo.GetLevelBoon(jobType, i);

			for(int j = 0;j < arry.Length; j++)
            {
				arry[j] += s[j];
            }
        }
		return arry;
	}

}
