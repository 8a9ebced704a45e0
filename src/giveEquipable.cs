/*
 * Awards the named item and waits, frame by frame, until the returned object is destroyed or null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class giveEquipable : doRoutine
{
	public string toGive;

	GameObject g;
	
	public override IEnumerator Do ()
	{
		g = itemStuff.AwardItemInPeace(toGive);
	
		while(g != null)
		{
			yield return 1;
		}
	}
}
