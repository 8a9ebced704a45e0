/*
 * Forces ability permissions on this object's unit every frame. edits[i] applies to powers[i],
 * copying allowManual and allowAuto onto that ability. Powers past the length of edits are left as
 * they are.
 */
using UnityEngine;

public class MainSpawnerAbilityEdit : MonoBehaviour {

    public AbilityEdit[] edits;
    unit u;
    [System.Serializable]
    public class AbilityEdit
    {
        public bool allowManual;
        public bool allowAdjusted;
        public bool allowAuto;
    }

    void Update () {
		// Looked up on the first frame and cached afterwards.
		if(u == null) { u = GetComponent<unit>(); }
        for(int i = 0; i < u.powers.Length; i++)
        {
            if (edits.Length > i)
            {
                ApplyEdit(u.powers[i], edits[i]);
            }
        }
	}

    void ApplyEdit(ability a, AbilityEdit ae)
    {
        if(a == null || ae == null) { return; }
        a.canUseManual = ae.allowManual;
        a.canUseAuto = ae.allowAuto;
    }
}
