/*
 * On Start, spawns numEnemies unit prefabs as children, each with a generated man, team and
 * facing, and calls PlanningPhase on each. The global random state is seeded once, so job and
 * level picks follow from the seed. A seed of 0 is replaced by the current millisecond, from 0 to
 * 999. The first unit sits at the spawner. Later units alternate right and left, and the offset
 * grows by 16 on each odd index: i=1 gives +16, i=2 gives −16, i=3 gives +32.
 */
using System;
using UnityEngine;

public class enemyGen : MonoBehaviour
{
	private void Start()
	{
		if (this.seed == 0)
		{
			this.seed = System.DateTime.Now.Millisecond;
		}
		UnityEngine.Random.InitState(this.seed);
		if (this.numEnemies <= 0)
		{
			return;
		}
		GameObject firstUnit = UnityEngine.Object.Instantiate<GameObject>(this.unitPrefab);
		firstUnit.transform.position = base.transform.position;
		firstUnit.GetComponent<unit>().repMan = this.MakeMan(this.seed);
		firstUnit.GetComponent<unit>().PlanningPhase();
		firstUnit.GetComponent<unit>().facingUp = this.facingUp;
		firstUnit.GetComponent<unit>().team = this.team;
		firstUnit.transform.parent = base.transform;
		float offset = 0f;
		int side = 1;
		for (int i = 1; i < this.numEnemies; i++)
		{
			if (i % 2 == 1)
			{
				side = 1;
				offset += 16f;
			}
			else
			{
				side = -1;
			}
			GameObject extraUnit = UnityEngine.Object.Instantiate<GameObject>(this.unitPrefab);
			extraUnit.transform.position = base.transform.position + new Vector3(offset * (float)side, 0f, 0f);
			// Each extra man's seed is i × 1000 + seed, which keeps them distinct from the first
			// unit's seed.
			extraUnit.GetComponent<unit>().repMan = this.MakeMan(i * 1000 + this.seed);
			extraUnit.GetComponent<unit>().PlanningPhase();
			extraUnit.GetComponent<unit>().facingUp = this.facingUp;
			extraUnit.GetComponent<unit>().team = this.team;
			extraUnit.transform.parent = base.transform;
		}
	}

	public man MakeMan(int mseed)
	{
		man newMan = new man();
		newMan.jobType = this.classes[UnityEngine.Random.Range(0, this.classes.Length)];
		// The int Random.Range excludes levelMax, so levels run from levelMin to levelMax − 1.
		newMan.level = UnityEngine.Random.Range(this.levelMin, this.levelMax);
		newMan.GenerateRandom = true;
		newMan.seed = mseed;
		newMan.KickStart();
		// GenerateRandom is turned off after KickStart has used it.
		newMan.GenerateRandom = false;
		return newMan;
	}

	public int numEnemies;

	public bool facingUp;

	public int team;

	public int levelMin;

	public int levelMax;

	public fjob[] classes;

	public GameObject unitPrefab;

	public int seed;
}
