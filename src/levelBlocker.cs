/*
 * Opens the level in stages. Each phase pairs a trigger with a target y. When the state is 0 and a
 * living player-team unit's home lies in the current trigger, this object slides to that y and the
 * phase advances. The slide plays sound and camera rumble scaled by its speed, then rebuilds the
 * grid from colliders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class levelBlocker : MonoBehaviour {
    [System.Serializable]
    public class phase
    {
        public Collider2D trigger;
        public float toHere;
    }

    public int currentPhase;
    public phase[] phases;

	// Update is called once per frame
	void Update () {
        // After the last phase the component does nothing more.
        if (currentPhase >= phases.Length) { return; } 
        if (manager.GetCurrentState() == 0 && UnitOnTrigger(phases[currentPhase].trigger))
        {
            StartCoroutine(MoveVisionCloud(gameObject, phases[currentPhase].toHere));
            // Only one phase can advance per frame, because the next trigger is checked on a later
            // Update.
            currentPhase += 1;
        }
	}

    public bool UnitOnTrigger(Collider2D trigger)
    {
        for (int i = 0; i < manager.allUnits.Length; i++)
        {
            unit u = manager.allUnits[i];
            // Empty slots, dead units and units not on the player's team are skipped.
            if (u == null || u.Dead() || u.team != player.Team())
            {
                continue;
            }
            if (trigger.OverlapPoint(u.GetHome()))
            {
                return true;
            }
        }
        return false;
    }

    public IEnumerator MoveVisionCloud(GameObject cloud, float toHere)
    {
        tools.speedReturn spRet = new tools.speedReturn();
        Vector3 v = cloud.transform.position;
        // Only y changes; x and z stay where they are. spRet receives the current move speed from
        // SmoothMove.
        StartCoroutine(tools.SmoothMove(cloud, cloud.transform.position, new Vector3(v.x, toHere, v.z), 150, 10, false, spRet));
        
        GetComponent<AudioSource>().volume = 0;
        GetComponent<AudioSource>().Play();
        while (spRet.speed > 0)
        {
            // Volume is speed / 50 and rumble strength is speed / 80. At speed 50 that gives
            // volume 1 and rumble 0.625.
            GetComponent<AudioSource>().volume = spRet.speed / 50;
            camScript.inst.StartRumble(spRet.speed * 1 / 80, 0.3f, 30);
            yield return true;
        } 
        GetComponent<AudioSource>().volume = 0;

        GetComponent<AudioSource>().Stop();
        // The grid is rebuilt only after the move has stopped, so it reflects the blocker's final
        // position.
        Gridmap.StaticCreateFromColliderTest();
    }
}
