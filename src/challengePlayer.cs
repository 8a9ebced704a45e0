/*
 * Loads the current challenge into a playable scene. A coroutine spawns each valid unit one per
 * frame and gives gruntAI to those not on the player's team. It then waits until the map switcher
 * has reached the requested map and its cover has faded out, before scanning the grid and starting
 * the chosen music. The static loading flag and manager.STAYONNOPHASE stay set for that whole
 * span.
 */
using UnityEngine;
using System.Collections;

public class challengePlayer:MonoBehaviour
{
	public mapSwitcher switcher;
	public Gridmap grid;
	public static challengePlayer inst;
	public static bool loading = true;
	public GameObject [] musics;

	void Awake()
	{
		inst = this;
		loading = true;
	}

	void Start()
	{
		StartCoroutine(LoadChallenge(fgm.inst.currentChallenge));
	}

	public IEnumerator LoadChallenge(flamChallenge fc)
	{
		switcher.nextMap = fc.mapName;
		manager.STAYONNOPHASE = true;
		camScript.inst.truePos = fgm.inst.currentChallenge.camPos;
		if(fc.allUnits != null)
		{
			foreach(challengeUnit cu in fc.allUnits)
			{
				if(cu.invalid)
					continue;

				yield return 1;
				unit u = SpawnUnit(cu);

				if(u.team != player.Team())
				{
					u.gameObject.AddComponent<gruntAI>();
				}
			}
		}

		while(switcher.currentMap !=  switcher.nextMap || switcher.cover.color.a > 0f)
		{
			yield return 1;
		}

		grid.DoScan();
		loading = false;
		manager.STAYONNOPHASE = false;
		foreach(GameObject g in musics)
		{
			// Music is matched by GameObject name, ignoring case.
			if(g.name.ToLower() == fgm.inst.currentChallenge.musicName.ToLower())
			{
				g.SetActive(true);
				break;
			}
		}
	}

	public unit SpawnUnit(challengeUnit cu)
	{
		fjob j = cu.currentJob;
		fjob[] pj = cu.prevJobs;
		unit u = spawnTool.SpawnUnit(cu.position, cu.currentJob, cu.level, cu.team, cu.health, -1f, -1f, null, pj);
		return u;
	}

}
