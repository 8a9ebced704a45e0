/*
 * Once the battle is won, writes each listed location's new state into the save's forest state,
 * repeating every frame while onWin stays true.
 */
using UnityEngine;

public class mapChanger : MonoBehaviour
{
	[System.Serializable]
	public class changeToMap
	{
		public int locationNum;
		public locationState newState;
	}
	public changeToMap[] mapChanges;
	public bool onWin = true;
	
	private void Update () 
	{
		if(winner.inst.alreadyWon && onWin)
		{
			for(int i = 0; i < mapChanges.Length; i++)
			{
				fgm.inst.currentSave.forestState.Implement(mapChanges[i].locationNum,mapChanges[i].newState);
			}
		}
	}
}
