/*
 * Plays ambient sounds. Each scape runs its own endless coroutine: it waits a random time, plays a
 * random burst of copies of its source, and then waits for the source itself to finish before
 * starting again.
 */
using UnityEngine;
using System.Collections;

public class Soundscape : MonoBehaviour {
	[System.Serializable]
	public class Scape{
		public AudioSource aud;
		public float minTimeBetweenPlays = 2f;
		public float maxTimeBetweenPlays = 10f;
		public int minShotsPerPlay = 1;
		public int maxShotsPerPlay = 1;
		public float timeBetweenShots = 0.2f;
	}
	public Scape[] scapes;
	
	
	void Start () {
		foreach(Scape scape in scapes){
			StartCoroutine(ScapeRtn(scape));
		}
	}
	IEnumerator ScapeRtn(Scape s){
		while(true){
			float t = Random.Range(s.minTimeBetweenPlays,s.maxTimeBetweenPlays);
			yield return new WaitForSeconds(t);
			// Integer Random.Range never returns its upper bound, so the +1 lets maxShotsPerPlay
			// itself be chosen. A min and max of 1 gives exactly one shot.
			int shots = Random.Range(s.minShotsPerPlay,s.maxShotsPerPlay+1);
			for(int i = 0; i < shots; i++){
				soundPlayer.PlayAsDuplicate(s.aud);
				if(s.aud.GetComponent<camRumbler>()!=null){
					s.aud.GetComponent<camRumbler>().Rumble();
				}
				yield return new WaitForSeconds(s.timeBetweenShots);
			}
			while(s.aud.isPlaying){
				yield return 1;
			}
		}
	}
}
