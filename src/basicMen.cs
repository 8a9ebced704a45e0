/*
 * Builds a preset level-10 man for a job, with no name and a neutral stat bias, seeded with the
 * job's enum value times 100 (value 3 gives seed 300). previousJobs is set after KickStart:
 * promoted jobs get their earlier jobs, such as Soldier then Warrior for Champion, and other jobs
 * keep whatever KickStart left.
 */
using UnityEngine;

public class basicMen : MonoBehaviour
{

	public static man GetManFromJob (fjob job)
	{
		man m = new man();
		m.jobType = job;
		m.seed = (int)(job) * 100;
		m.GenerateRandom = true;
		m.noName = true;
		m.level = 10;
		m.neutralStatBias = true;
		m.KickStart ();
		switch (m.jobType) {
		case fjob.Warrior:
			m.previousJobs = new fjob[]{fjob.Soldier};
			break;
		case fjob.Knight:
			m.previousJobs = new fjob[]{fjob.Swordsman};
			break;
		case fjob.Ranger:
			m.previousJobs = new fjob[]{fjob.Archer};
			break;
		case fjob.Nurse:
			m.previousJobs = new fjob[]{fjob.Medic};
			break;
		case fjob.Rogue:
			m.previousJobs = new fjob[]{fjob.Thief};
			break;
		case fjob.Champion:
			m.previousJobs = new fjob[]{ fjob.Soldier, fjob.Warrior};
			break;
		case fjob.Swordmaster:
			m.previousJobs = new fjob[]{ fjob.Swordsman, fjob.Knight};
			break;
		case fjob.Marksman:
			m.previousJobs = new fjob[]{ fjob.Archer, fjob.Ranger};
			break;
		case fjob.Healmaster:
			m.previousJobs = new fjob[]{ fjob.Medic, fjob.Nurse};
			break;
		case fjob.Assassin:
			m.previousJobs = new fjob[]{ fjob.Thief, fjob.Rogue};
			break;
		}

		return m;
	}
}
