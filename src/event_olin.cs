/*
 * After victory, stores in the save whether the unit spawned as Olin died or was saved, and plays
 * the linked cutscene only when it lived.
 */
using System.Collections;
using UnityEngine;

public class event_olin : postVictory {
    public cutsceneActionReader postScene;
    public newSpawner olin;
    public override System.Collections.IEnumerator RunRoutine() {
        // A dead Olin ends the routine here, so no cutscene plays.
        if (olin.LastSpawned().Dead()) {
            fgm.CurrentSave().variables.Add("sidechar_olin", "dead");
            Debug.Log(fgm.CurrentSave().variables.Get("sidechar_olin"));
            yield break;
        }

        fgm.CurrentSave().variables.Add("sidechar_olin", "saved");
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(postScene.RunAll());
    }

}
