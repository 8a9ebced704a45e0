/*
 * Makes sure the listed characters are in the party after a win. Awake registers the scene's
 * instance, and the static OnWin does nothing without one. For each entry whose character the
 * caravan lacks, a man is built with that character and level, randomly generated and started with
 * KickStart. It is then added to the party and to the followers of spawnAllies.
 */
using UnityEngine;

public class assureCharacterJoin : MonoBehaviour 
{
    public static assureCharacterJoin inst;

    [System.Serializable]
    public class assuredCharacter
    {
        public flamChar character;
        public int level;
    }
    public assuredCharacter[] characters;

	void Awake () 
	{
        inst = this;
	}
	
	public static void OnWin()
    {
        if(inst == null)
        {
            return;
        }
        inst.OnWinLocal();
    }

    public void OnWinLocal()
    {
        for(int i = 0; i < characters.Length; i++)
        {
            if(!fgm.GetCaravan().HasPartyMember(characters[i].character))
            {
                man m = new man();
                m.currentCharacter = characters[i].character;
                m.level = characters[i].level;
                m.GenerateRandom = true;
                m.KickStart();
                fgm.GetCaravan().AddPartyMember(m);
                spawnAllies.inst.AddToFollowers(m);
            }
        }
    }
}
