/*
 * Builds a man record from inspector values on Start. The record holds either a fixed character,
 * possibly replaced by that party member's saved data, or the given name, job and looks. KickStart
 * is then called on it, and a custom torso is attached when one is named.
 */
using UnityEngine;

public class manRef : MonoBehaviour
{
	public string name;
	public fjob job;
	public string customTorso;
	public bool customTorsoOverridesCharacter;
	public flamChar overrideCharacter = flamChar.None;
	public int hairType;
	public Color hairColor;
	public Color skinColor;
	public bool checkPartyForCharacter = true;
	public man refMan;
	public int extraHeight;

	void Start () 
	{
		DoStart();
	}
	
	public void DoStart()
	{
		refMan = new man ();
		refMan.extraHeight = this.extraHeight;
		refMan.name = this.name;
		refMan.jobType = job;
		
		// With an override character the hair and skin fields are never used, since this branch
		// returns early.
		if(overrideCharacter != flamChar.None)
		{
			refMan.currentCharacter = overrideCharacter;
			refMan.GenerateRandom = true;
			if(checkPartyForCharacter)
			{
				partyMember member = fgm.CurrentSave().saveCaravan.CallPartyMember(overrideCharacter);
				if(member != null)
				{
					// A party member found in the save replaces the man built above, so its name,
					// job and extraHeight are dropped.
					refMan = member.ToMan ();
				}
			}
			refMan.KickStart();
			if(customTorsoOverridesCharacter && customTorso != string.Empty)
			{
				Sprite[] customSprites = Resources.LoadAll<Sprite> ("bodySets/customTorso/" + customTorso);
				// A torso set needs at least two sprites: index 0 becomes the front and index 1
				// the back; otherwise the defaults stay.
				if(customSprites != null && customSprites.Length > 1)
				{
					refMan.customFront = customSprites[0];
					refMan.customBack = customSprites[1];
				}
			}
			return;
		}
		
		refMan.hairType = hairType;
		refMan.hairColor = hairColor;
		refMan.skinColor = skinColor;
		refMan.KickStart();
		if(customTorso != string.Empty)
		{
			Sprite[] customSprites = Resources.LoadAll<Sprite> ("bodySets/customTorso/" + customTorso);
			if(customSprites != null && customSprites.Length > 1)
			{
				refMan.customFront = customSprites[0];
				refMan.customBack = customSprites[1];
			}
		}
	}
}
