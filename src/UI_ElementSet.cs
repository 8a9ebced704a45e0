/*
 * Lays out a row of UI objects from right to left. Each object is shown only when its fact is
 * missing, blank, or present in the current save, and visible objects are packed together so
 * hidden ones leave no gap. Every instance joins a static list on Start, and REFRESH_ALL re-runs
 * the layout on all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ElementSet : MonoBehaviour
{
    public GameObject[] rightToLeftObjects;
    public float[] widths;
    public string[] facts;//blank if empty;

    /// <summary>
    /// Shared registry. Destroyed entries are pruned only when another instance starts.
    /// </summary>
    static List<UI_ElementSet> list = new List<UI_ElementSet>();

    bool destroyed = false;

    public static void REFRESH_ALL()
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Refresh();
        }
    }

    private void Start()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                // RemoveAt shifts later entries down, so i steps back to re-check the same index.
                list.RemoveAt(i); i--;
            }
        }
        list.Add(this);
        Refresh();
    }

    private void OnDestroy()
    {
        // Lets Refresh skip an instance that REFRESH_ALL still holds after it was destroyed.
        destroyed = true;
    }

    void Refresh()
    {
        if (destroyed) { return; }
        // Layout starts at the first object's current x. Each visible object is placed at the
        // cursor, which then moves left by that object's width. Start 100 with widths 20 and 30
        // puts three visible items at 100, 80 and 50.
        float xPos = rightToLeftObjects[0].transform.localPosition.x;
        for (int i = 0; i < rightToLeftObjects.Length; i++)
        {
            // A fact array shorter than the object array leaves the extra objects always visible.
            if (facts.Length <= i || facts[i].Equals(string.Empty) || fgm.CurrentSave().HasFact(facts[i]))
            {
                rightToLeftObjects[i].SetActive(true);
                Vector3 v = rightToLeftObjects[i].transform.localPosition;
                v.x = xPos;
                rightToLeftObjects[i].transform.localPosition = v;
                if (rightToLeftObjects[i].GetComponent<menuButton>() != null)
                {
                    rightToLeftObjects[i].GetComponent<menuButton>().SetHome(v);
                }
                xPos -= widths[i];
            }
            else
            {
                rightToLeftObjects[i].SetActive(false);
            }
        }

    }
}
