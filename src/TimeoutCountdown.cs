/*
 * Each frame, writes the time left until timeOutDate, measured against DateTime.UtcNow, into the
 * TextMesh. Under 3 hours it switches to a detailed form, and at zero it shows timed_out_text and
 * can raise the static refresh flag. A positive threshold hides the text while more time remains
 * than the threshold allows.
 */
using System;
using UnityEngine;

public class TimeoutCountdown : MonoBehaviour
{
    public DateTime timeOutDate;

    TextMesh tm;

    public static bool TIME_OUT_REQUESTING_REFRESH = false;

    public float threshold_minutes = -1;
    public bool short_form = false;
    public string pre = "Timeout: ";
    public string timed_out_text = "Timed out.";
    public bool request_refresh = true;

    private void Awake()
    {
        tm = GetComponent<TextMesh>();
    }

    private void OnEnable()
    {
        tm.text = string.Empty;
    }

    private void Update()
    {
        DateTime utc = DateTime.UtcNow;
        TimeSpan diff = timeOutDate.Subtract(utc);

        // The cast truncates, so 26.9 hours shows as 26.
        if (short_form)
            tm.text = pre + (int)diff.TotalHours + "h";
        else
            tm.text = pre + (int)diff.TotalHours + " hours";

        if (diff.TotalHours < 3)
        {
            if (short_form)
                tm.text = pre + (int)diff.TotalHours + " hrs " + diff.Minutes + " min " + diff.Seconds + " sec";
            else
                tm.text = pre + (int)diff.TotalHours + ":" + diff.Minutes.ToString("00") + ":" + diff.Seconds.ToString("00") + "";

            if (diff.TotalMilliseconds <= 0)
            {
                tm.text = timed_out_text;
                if (request_refresh)
                    TIME_OUT_REQUESTING_REFRESH = true;
            }
        }

        // This check runs last, so it overrides every text set above it.
        if (diff.TotalMinutes > threshold_minutes && threshold_minutes > 0)
        {
            tm.text = string.Empty;
        }
    }


}
