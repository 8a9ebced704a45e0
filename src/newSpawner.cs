using UnityEngine;

/// <summary>
/// Spawns a unit through spawnTool on Start (unless spawnOnStart is off) and whenever Spawn is
/// called, and keeps the last one it spawned.
/// </summary>
public class newSpawner : SpawnsUnit
{
	[System.Serializable]
	public class SpawnPhysics
	{
		public bool enabled;
		public float height = -1f;
		public float knockUp = -1f;
	}

	public flamChar character = flamChar.None;
	public fjob job;
	public fjob[] prevJobs;
	public int level = 1;
	public int team;
	public int healthOverride = -1;
	public int maxAbilities = -1;
	public mobStat mobStats;
	public bool commandable = true;
	public bool potentialAlly;
	public bool facingUp;
	public bool facingLeft;
	/// <summary>Makes the unit on this spawner's own object instead of a new one.</summary>
	public bool spawnToThisObject;
	public SpawnPhysics spawnInPhysics = new SpawnPhysics();
	public bool spawnOnStart = true;

	unit spawned;

	void Start()
	{
		if (spawnOnStart)
		{
			Spawn();
		}
	}

	public void Spawn()
	{
		spawned = spawnTool.SpawnUnit(this);
	}

	public override unit Spawned()
	{
		return spawned;
	}

	public unit LastSpawned()
	{
		return spawned;
	}

	/// <summary>
	/// True when no living unit of this spawner's is left, including when none was spawned.
	/// </summary>
	public bool IsDead()
	{
		return spawned == null || spawned.Dead();
	}

	public static bool AllDead(newSpawner[] spawners)
	{
		for (int i = 0; i < spawners.Length; i++)
		{
			if (!spawners[i].IsDead())
			{
				return false;
			}
		}
		return true;
	}

	public static void SpawnWave(newSpawner[] spawners)
	{
		for (int i = 0; i < spawners.Length; i++)
		{
			spawners[i].Spawn();
		}
	}
}
