/*
 * Builds a three-row tree of class tiles from fgm's rank0s, rank1s and rank2s lists and joins each
 * tile to the tiles of its upgrades. The first rank-0 tile is initial_rep itself and every other
 * tile is a clone of it. Start runs once: it places each row, calls SetJob on each tile, collects
 * the tiles in reps, then calls AddLink for every tile whose job appears in another tile's
 * rankUpScreen.UpgradesForClass list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClassTree : MonoBehaviour {

	public ClassTree_ClassRep initial_rep; //the tile the manager will share with the others, because, hey, they're all SO SIMILAR

	List<ClassTree_ClassRep> reps = new List<ClassTree_ClassRep>();

	private float w = 100f;
	private float h = 200f;

	void Start(){
		float grow = 0f;
		// A row starts at minus half its width; with three jobs and w = 100 the tiles sit at x =
		// -150, -50 and 50.
		Vector3 puttingMiddle = new Vector3(-fgm.rank0s.Count/2f * w, 0, 0);
		for(int i = 0; i < fgm.rank0s.Count; i++){
			ClassTree_ClassRep current_rep = initial_rep;
			if(i != 0){current_rep = Instantiate(initial_rep.gameObject).GetComponent<ClassTree_ClassRep>();}
			current_rep.transform.position = puttingMiddle;
			current_rep.SetJob(fgm.rank0s[i]);
			reps.Add(current_rep);
			float dif = -50;
			// Even i moves the next tile up 50 and odd i moves it back down, so a row zigzags
			// between its base y and base y + 50.
			if(i % 2 == 0){dif = 50;}
			puttingMiddle += new Vector3(w, dif, 0);
		}

		puttingMiddle = new Vector3(-fgm.rank1s.Count/2f * w, 1 * h, 0);
		for(int i = 0; i < fgm.rank1s.Count; i++){
			ClassTree_ClassRep current_rep = Instantiate(initial_rep.gameObject).GetComponent<ClassTree_ClassRep>();
			current_rep.transform.position = puttingMiddle;
			current_rep.SetJob(fgm.rank1s[i]);
			reps.Add(current_rep);
			float dif = -50;
			if(i % 2 == 0){dif = 50;}
			puttingMiddle += new Vector3(w, dif, 0);
		}

		puttingMiddle = new Vector3(-fgm.rank2s.Count/2f * w, 2 * h, 0);
		for(int i = 0; i < fgm.rank2s.Count; i++){
			ClassTree_ClassRep current_rep = Instantiate(initial_rep.gameObject).GetComponent<ClassTree_ClassRep>();
			current_rep.transform.position = puttingMiddle;
			current_rep.SetJob(fgm.rank2s[i]);
			reps.Add(current_rep);
			float dif = -50;
			if(i % 2 == 0){dif = 50;}
			puttingMiddle += new Vector3(w, dif, 0);
		}

		// Every tile is checked against every tile, so a job that occurs on two tiles gets linked
		// from both.
		for(int i = 0; i < reps.Count; i++){
			List<fjob> ups = rankUpScreen.UpgradesForClass(reps[i].myJob);
			for(int j = 0; j < reps.Count; j++){
				if(ups.Contains(reps[j].myJob)){
					reps[i].AddLink(reps[j]);
				}
			}
		}
	}
}
