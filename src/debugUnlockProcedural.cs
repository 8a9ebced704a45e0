/*
 * Debug tool that applies packages of map location state changes in order, one package per Win+Alt
 * press. On its first Update, it sets index to the first package that has a change not yet matched
 * in currentMap.inst.states, so presses resume from there. If every package already matches, index
 * stays 0.
 */
using UnityEngine;

public class debugUnlockProcedural : MonoBehaviour {
    [System.Serializable]
    public class mapChange
    {
        public mapLocation target;
        public locationState toThis;
    }


    [System.Serializable]
    public class mapChangePackage
    {
        public mapChange[] changes;
    }

    public mapChangePackage[] packages;

    private int index;

    private bool b;

	// Update is called once per frame
	void Update () 
    {
        if (!b)
        {
            b = true;
            locationState[] states = currentMap.inst.states;

            for (int i = 0; i < packages.Length; i ++)
            {
                for (int j = 0; j < packages[i].changes.Length; j ++)
                {
                    // The return ends the scan at the first unmet change, so the key check starts
                    // on the next frame.
                    if (!states[currentMap.inst.GetLocationIndex(packages[i].changes[j].target)].IsEqualTo(packages[i].changes[j].toThis))
                    {
                        index = i;
                        return;
                    }
                }
            }
        }

		if (FInput.GetButton("Win") && FInput.GetButtonDown("Alt"))
        {
            mapChangePackage p = packages[index];
            for (int i = 0; i < p.changes.Length; i ++)
            {
                mapChange change = p.changes[i];
                currentMap.inst.states[currentMap.inst.GetLocationIndex(change.target)] = change.toThis;
                // Refresh runs after each change in the package, not once at the end.
                currentMap.inst.Refresh();
            }
            index ++;
        }
	}
}
