/*
 * On Start, checks forest location 3: it must be discovered and not an Objective, while location 8
 * is still undiscovered. If so, it marks location 8 discovered in both the save and the current
 * map, makes it an Objective, and refreshes it through SetLocationState.
 */
using UnityEngine;

public class firstMapPatch : MonoBehaviour {
    void Start()
    {
        if (fgm.inst != null && fgm.inst.currentSave != null && fgm.inst.currentSave.forestState.states[3].discovered && fgm.inst.currentSave.forestState.states[3].currentStatus != locationState.locationStatus.Objective)
        {
            if (fgm.inst.currentSave.forestState.states[8].discovered == false)
            {
                fgm.inst.currentSave.forestState.states[8].discovered = true;
                currentMap.inst.states[8].discovered = true;
                currentMap.inst.states[8].currentStatus = locationState.locationStatus.Objective;
                currentMap.inst.SetLocationState(currentMap.inst.allLocations[8], currentMap.inst.states[8]);
            }
        }
    }
}
