/*
 * On Start, spawns a unit prefab at this position with the inspector man, after KickStart if
 * generateStats is set, and the team.
 */
using UnityEngine;

public class manSpawner : MonoBehaviour
{
	public int team;
	public GameObject unitObject;
	public bool generateStats;
	public man man;
	private unit u;
	
	private void Start () 
	{
		if(generateStats)
		{man.KickStart();}
		u = Instantiate(unitObject).GetComponent<unit>();
		u.repMan = man;
		u.transform.position = transform.position;
		u.truePos = transform.position;
		u.team = team;
	}
}
