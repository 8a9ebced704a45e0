/*
 * Runs before victory: waits half a second, then plays every action of the linked cutscene reader.
 */
using System.Collections;
using UnityEngine;

public class event_gregorDeath : preVictory {
    public cutsceneActionReader postScene;
    public override System.Collections.IEnumerator RunRoutine() {
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(postScene.RunAll());
    }
}
