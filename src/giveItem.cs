/*
 * Awards a key item, then keeps Do running until the object returned by the award is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class giveItem : doRoutine
{

	public keyItem toGive;
	GameObject g;
	
	public override IEnumerator Do ()
	{
		g = itemStuff.AwardKeyInPeace(toGive);
		while(g != null)
			yield return 1;
	}
	
	void Update () {
	
	}
}
