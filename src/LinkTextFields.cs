/*
 * Chains the listed text fields so each one tab-links to the next; the last field gets no link.
 */
using UnityEngine;

public class LinkTextFields : MonoBehaviour {
    public menuTextField[] fields;

    void Awake()
    {
        if (fields == null) { return; }
        for (int i = 0; i < fields.Length - 1; i++)
        {
            fields[i].SetTabLink(fields[i + 1]);
        }
    }
}
