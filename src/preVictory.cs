using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers itself with winner on Start so it can run before a victory.
/// </summary>
public class preVictory : routine
{
    public bool noVictoryEffect = false;
    // Start is called before the first frame update
    void Start()
    {
        winner.pre = this;
    }

    public override IEnumerator RunRoutine()
    {
        yield return 0;
    }
}
