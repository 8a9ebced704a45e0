using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers itself with winner on Start so it can run after a victory.
/// </summary>
public class postVictory : routine
{
    // Start is called before the first frame update
    void Start()
    {
        winner.post = this;
    }

    public override IEnumerator RunRoutine()
    {
        yield return 0;
    }
}
