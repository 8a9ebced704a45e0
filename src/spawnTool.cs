/*
 * Builds units either from a spawner's settings or from explicit parameters. The spawner overload
 * sends commandable team-0 characters down the ally path and everything else to the parameter
 * overload. The parameter overload generates a seeded random man and hands it to the placement
 * overload, which instantiates or reuses a unit and sets its position, home, team and mob or man
 * data.
 */
using UnityEngine;

public class spawnTool
{
	public static unit SpawnUnit(newSpawner spawner)
	{
		unit unit = null;
		// With spawnToThisObject set, the spawner's own unit component is reused, or added if
		// absent, and passed on as the existing unit.
		if (spawner.spawnToThisObject)
		{
			unit = spawner.GetComponent<unit>();
			if (unit == null)
			{
				unit = spawner.gameObject.AddComponent<unit>();
			}
		}
		if (spawner.character != flamChar.None && spawner.team == 0 && spawner.commandable && !spawner.potentialAlly)
		{
			unit = alliesPresent.SpawnAlly(spawner.character, spawner.transform.position, spawner.level, spawner.facingUp, spawner.facingLeft, addToList: true, unit);
		}
		else
		{
			if (spawner.spawnInPhysics.enabled)
			{
				unit = SpawnUnit(spawner.transform.position, spawner.job, spawner.level, spawner.team, spawner.healthOverride, spawner.spawnInPhysics.height, spawner.spawnInPhysics.knockUp, unit, spawner.prevJobs, spawner.mobStats, spawner.maxAbilities, spawner.character);
			}
			else
			{
				unit = SpawnUnit(spawner.transform.position, spawner.job, spawner.level, spawner.team, spawner.healthOverride, -1f, -1f, unit, spawner.prevJobs, spawner.mobStats, spawner.maxAbilities, spawner.character);
			}
			// A null here comes from the 800-unit cap in the parameter overload.
			if (unit == null)
			{
				return null;
			}
			unit.facingUp = spawner.facingUp;
			unit.facingLeft = spawner.facingLeft;
		}
		return unit;
	}

	public static unit SpawnUnit(Vector2 place, fjob job, int level, int team, int overrideHealth = -1, float height = -1f, float knockup = -1f, unit existing = null, fjob[] prevJobs = null, mobStat mobStats = null, int maxAbilities = -1, flamChar character = flamChar.None)
	{
		// Above 800 live units nothing is spawned and null is returned.
		if (manager.numUnits > 800)
		{
			Debug.Log("AINT GONNA SPAWN NO MORE");
			return null;
		}
		man man = new man();
		man.level = level;
		System.DateTime now = System.DateTime.Now;
		int millisecond = now.Millisecond;
		int obj = 1000;
		now = System.DateTime.Now;
		// Seeds Unity's Random from the clock as millisecond + 1000 × second, a value from 0 to
		// 59999; at 12.345 s past the minute the seed is 12345. The man then stores that seed.
		Random.InitState(millisecond + obj * now.Second);
		man.jobType = job;
		if (prevJobs != null)
		{
			man.previousJobs = prevJobs;
		}
		man.seed = Random.seed;
		man.noName = true;
		man.GenerateRandom = true;
		man.currentCharacter = character;
		man.KickStart();
		if (overrideHealth > 0)
		{
			man.vitality = overrideHealth;
		}
		man.maxAbilities = maxAbilities;
		unit unit = SpawnUnit(place, man, team, existing, mobStats);
		if (height > 0f)
		{
			unit.initialHeight = height;
		}
		if (knockup > 0f)
		{
			unit.initialStatusKnockUp = knockup;
		}
		return unit;
	}

	public static unit SpawnUnit(Vector2 place, man m, int team, unit existing = null, mobStat mobStats = null)
	{
		unit unit;
		if (existing == null)
		{
			unit = (Object.Instantiate(Resources.Load("unitPrefab"), place, Quaternion.identity) as GameObject).GetComponent<unit>();
			unit.repMan = m;
		}
		else
		{
			unit = existing;
		}
		unit.transform.position = place;
		unit.truePos = place;
		unit.SetHome(place);
		unit.team = team;
		// With mob stats and an existing unit, repMan is left unchanged; a new prefab always
		// receives m at instantiation.
		if (mobStats != null)
		{
			unit.GetComponent<unitDrawer>().mob = true;
			unit.mob = true;
			mobTools.SetMob(unit, mobStats);
		}
		else
		{
			unit.repMan = m;
		}
		return unit;
	}
}
