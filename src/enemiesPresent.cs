/*
 * Builds a man from a seed through a static instance. Random.InitState(seed) makes the job and
 * level picks repeat for the same seed, though it also resets Unity's global random state. The int
 * Random.Range excludes maxLevel.
 */
using System;
using UnityEngine;

public class enemiesPresent : MonoBehaviour
{
	private void Awake()
	{
		enemiesPresent.inst = this;
	}

	public man GetManPublic(int seed)
	{
		man man = new man();
		UnityEngine.Random.InitState(seed);
		man.jobType = this.classes[UnityEngine.Random.Range(0, this.classes.Length)];
		man.level = UnityEngine.Random.Range(this.minLevel, this.maxLevel);
		man.GenerateRandom = true;
		man.seed = seed;
		man.KickStart();
		return man;
	}

	public static man GetMan(int seed)
	{
		return enemiesPresent.inst.GetManPublic(seed);
	}

	public static enemiesPresent inst;

	public int minLevel;

	public int maxLevel;

	public fjob[] classes;
}
