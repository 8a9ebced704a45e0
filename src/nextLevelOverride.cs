/*
 * Exposes the last started instance's next-level string and flags through a static reference.
 */
using UnityEngine;

public class nextLevelOverride : MonoBehaviour
{

    public string nextLevelString;
    public static nextLevelOverride inst;
    public bool fast;
    public bool castle = true;

    void Start()
    {
        inst = this;
    }
}
