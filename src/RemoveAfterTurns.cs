/*
 * Counts turns by watching the manager state change from 1 to 0 between frames. Once numTurns such
 * changes have been seen, it schedules destruction five seconds later, optionally stopping
 * particle emission first.
 */
using UnityEngine;

public class RemoveAfterTurns : MonoBehaviour{
	public int numTurns = 2;
	public bool stopEmittingThenDie;
	
	int prevState;
	
	void Awake(){
		prevState = manager.GetCurrentState();
	}
	
	void Update(){
		if(manager.GetCurrentState() == 0 && prevState == 1){
			numTurns --;
			if(numTurns <= 0){
				if(stopEmittingThenDie){
					GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
				}
				Destroy(gameObject, 5);
			}
		}
		prevState = manager.GetCurrentState();
	}
}
