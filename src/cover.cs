/*
 * Hides this cover sprite while a unit of the player's team is inside it. OnTriggerStay2D marks
 * each team with a unit inside; FixedUpdate reads the player's team and then clears all marks.
 * Unity runs trigger callbacks after FixedUpdate, so each read sees the previous physics step.
 */
using UnityEngine;

public class cover : MonoBehaviour {
	public bool[] teamVision;

	void Awake(){
		// Team numbers must be 0 to 9 to index this array.
		teamVision = new bool[10];
	}

	void FixedUpdate(){
		if(teamVision[player.Team()]){
			GetComponent<Renderer>().enabled = false;
		}else{
			GetComponent<Renderer>().enabled = true;
		}
		for(int i = 0; i < teamVision.Length; i++){
			teamVision[i] = false;
		}
	}

	void OnTriggerStay2D(Collider2D c){
		unit u = c.GetComponent<unit>();
		if(u != null){
			teamVision[u.team] = true;
		}
	}
}
