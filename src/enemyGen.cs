using System;
using UnityEngine;

/// <summary>
/// Spawns numEnemies units in a row centred on this object, alternating right and left.
/// </summary>
public class enemyGen : MonoBehaviour
{
	private void Start()
	{
		if (this.seed == 0)
		{
			// Only the millisecond part is used as the seed, so it falls between 0 and 999.
			this.seed = System.DateTime.Now.Millisecond;
		}
		UnityEngine.Random.InitState(this.seed);
		if (this.numEnemies <= 0)
		{
			return;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.unitPrefab);
		gameObject.transform.position = base.transform.position;
		gameObject.GetComponent<unit>().repMan = this.MakeMan(this.seed);
		gameObject.GetComponent<unit>().PlanningPhase();
		gameObject.GetComponent<unit>().facingUp = this.facingUp;
		gameObject.GetComponent<unit>().team = this.team;
		gameObject.transform.parent = base.transform;
		float num = 0f;
		int num2 = 1;
		for (int i = 1; i < this.numEnemies; i++)
		{
			// Offsets run +16, -16, +32, -32 and so on, so unit i sits 16·ceil(i/2) units from the
			// centre.
			if (i % 2 == 1)
			{
				num2 = 1;
				num += 16f;
			}
			else
			{
				num2 = -1;
			}
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.unitPrefab);
			gameObject2.transform.position = base.transform.position + new Vector3(num * (float)num2, 0f, 0f);
			// Each extra unit gets seed i*1000 plus the base, so units differ yet repeat for a
			// fixed seed.
			gameObject2.GetComponent<unit>().repMan = this.MakeMan(i * 1000 + this.seed);
			gameObject2.GetComponent<unit>().PlanningPhase();
			gameObject2.GetComponent<unit>().facingUp = this.facingUp;
			gameObject2.GetComponent<unit>().team = this.team;
			gameObject2.transform.parent = base.transform;
		}
	}

	public man MakeMan(int mseed)
	{
		man man = new man();
		man.jobType = this.classes[UnityEngine.Random.Range(0, this.classes.Length)];
		// The int Range excludes levelMax.
		man.level = UnityEngine.Random.Range(this.levelMin, this.levelMax);
		man.GenerateRandom = true;
		man.seed = mseed;
		man.KickStart();
		man.GenerateRandom = false;
		return man;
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
