/*
 * Shows the per-stat level-up gains for a job. It puts one column of five lines under each of five
 * stat labels, using the job's array from fgm.GetJobArray.
 */
using UnityEngine;

public class levelUpValueViewer : MonoBehaviour
{
    TextMesh[] arrs;
    
	void Awake () {
        // Slots are indexed by the stat enum values, so these five stats must map to 0–4 for
        // SetJob's loop.
        arrs = new TextMesh[5];
        arrs[(int)stat.HEALTH] = transform.Find("vitStats").GetComponent<TextMesh>();
        arrs[(int)stat.ATTACK] = transform.Find("strStats").GetComponent<TextMesh>();
        arrs[(int)stat.DEF] = transform.Find("defStats").GetComponent<TextMesh>();
        arrs[(int)stat.SPEED] = transform.Find("spdStats").GetComponent<TextMesh>();
        arrs[(int)stat.RANGE] = transform.Find("rngStats").GetComponent<TextMesh>();
    }

    public void SetJob(fjob job)
    {
        int[,] arr = fgm.GetJobArray(job);
        for (int i = 0; i < 5; i ++)
        {
            arrs[i].text = string.Empty;
            for (int j = 0; j < 5; j ++)
            {
                // Column 0 of each stat row is skipped, and columns 1–5 become the five lines, so
                // the array needs at least 5 rows and 6 columns.
                if (arr[i, j + 1] == 0)
                {
                    arrs[i].text += "-\n";
                } else
                {
                    // A non-zero gain shows with a plus sign, so 2 becomes "+2"; a zero gain shows
                    // as "-".
                    arrs[i].text += "+" + arr[i, j + 1] + "\n";
                }
            }
        }
    }
}
