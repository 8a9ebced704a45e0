/*
 * Shows a set of tips after delay seconds, once the manager reports state 0 or no manager exists,
 * or at once if afterPreparationIfAny is off.
 */
using System.Collections.Generic;
using UnityEngine;

public class GeneralHelp : MonoBehaviour
{
    public string key = string.Empty;
    public List<Tip> tips;
    public float delay = 1;
    public bool showOnceEver = true;
    public bool canClickOut = true;
    public bool afterPreparationIfAny = true;

    bool invoked;

    

	void Update ()
    {
		if(!invoked)
        {
            if(!afterPreparationIfAny || manager.inst == null || manager.GetCurrentState() == 0)
            {
                invoked = true;
                Invoke("Help", delay);
            }
        }
	}

    public void Help()
    {
        if(showOnceEver)
        {
            // The fact is recorded before showing, so with showOnceEver the tips appear at most
            // once per save.
            if (fgm.CurrentSave().HasFact("Helped_" + key))
                return;



            fgm.CurrentSave().AddFact("Helped_" + key);
        }
        Tooltip.Set(tips, canClickOut);
    }
}
