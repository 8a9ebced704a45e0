/*
 * Creates a new ally of the given character, levels it, adds it to the caravan and shows the join
 * notice, then rebuilds the party menu once the notice closes. Allies gained while manager.inst
 * exists and no world map avatar does are marked newlyAcquired.
 */
using UnityEngine;
using System.Collections;

public class giveAlly : doRoutine
{
	public bool doOnStart;
	public flamChar toAdd;
    public int level;

    


    // Use this for initialization
    void Start ()
	{
		if(doOnStart)
		{
			StartCoroutine(Do ());
		}
	}
	
	public override IEnumerator Do ()
	{
        man m = new man();
        m.level = 1;
        m.currentCharacter = toAdd;
        m.GenerateRandom = true;
        m.KickStart();
        m.InstaLevelTo(level);

        partyMember pm = fgm.GetCaravan().AddPartyMember(m);

        if(manager.inst != null && worldMapAvatar.inst == null)
        {
            pm.newlyAcquired = true;
        }

		allyGetNotifier agn = allyGetNotifier.AllyJoin (pm);

		yield return 1;

        while(allyGetNotifier.CurrentlyActive())
        {
            yield return 1;
        }

        fgm.inst.RecreatePartyMenu();
    }
}
