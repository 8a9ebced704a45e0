/*
 * Edits a challengeUnit on screen. One button toggles between teams 0 and 1, arrow buttons pick a
 * starting class and up to two upgrades, and other buttons step the level and health. Export hands
 * out a new challengeUnit built from the edited one. jobs holds the chosen class per slot, ffff
 * holds the option list per slot, and jobIndex holds each choice's position in that list, with -1
 * meaning none. RefreshJobs keeps all three in step after every class or team change, derives
 * currentJob and prevJobs, and redraws labels, ability icons and health.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class basicUnitEditor : MonoBehaviour
{

	fjob[] startingClasses = {
		fjob.Soldier,
		fjob.Swordsman,
		fjob.Archer,
		fjob.Thief,
		fjob.Fighter,
		fjob.Gunner,
	};
	fjob[] startingEnemyClasses = {
		fjob.Soldier,
		fjob.Swordsman,
		fjob.Archer,
	};

	fjob[] allowedFriendlyClasses = {
		fjob.Soldier,
		fjob.Swordsman,
		fjob.Archer,
		fjob.Thief,
		fjob.Medic,
		fjob.Gunner,
		fjob.Knight,
		fjob.Sabreur,
		fjob.Peltast,
		fjob.Ranger,
		fjob.Rogue,
		fjob.Sharpshooter,
		fjob.Verutine,
	};

	fjob[] allowedEnemyClasses = {
		fjob.Soldier,
		fjob.Swordsman,
		fjob.Archer,
		fjob.Knight,
		fjob.Sabreur,
		fjob.Peltast,
		fjob.Ranger,
	};

	/// <summary>
	/// Team 0 picks from the friendly start list and any other team from the enemy list; each call
	/// returns a new list.
	/// </summary>
	public List<fjob> StartingClasses(){//from pre promotion
		if (cu.team == 0)
			return new List<fjob> (startingClasses);
		return new List<fjob> (startingEnemyClasses);
	}
	/// <summary>
	/// Slot 0 offers starting classes. Later slots offer the previous slot's upgrades followed by
	/// the team's allowed list, so a job can appear twice, and IndexOf then finds its first
	/// position.
	/// </summary>
	public List<fjob> GetClasses(int i){
		if (i == 0)//initial class
			return StartingClasses ();
		if (cu.team == 0) {
			List<fjob> upgrades = new List<fjob> (rankUpScreen.UpgradesForClass (jobs [i - 1], -1));
			upgrades.AddRange (allowedFriendlyClasses);
			return upgrades;
		} else {
			List<fjob> upgrades = new List<fjob> (rankUpScreen.UpgradesForClass (jobs [i - 1], -1));
			upgrades.AddRange (allowedEnemyClasses);
			return upgrades;
		}

	}

	/// <summary>
	/// Keeps the entries of one that also occur in two, in one's order, counting first to size the
	/// array. For example, one {Soldier, Archer} with two {Archer} gives {Archer}; NONE in one is
	/// always kept.
	/// </summary>
	public fjob[] CombineSets (fjob[] one, fjob[] two){

		int count = 0;
		foreach (fjob o in one)
			if (JobContained (two, o))
				count++;

		fjob[] ret = new fjob[count];

		int index = 0;
		foreach (fjob o in one)
			if (JobContained (two, o)) {
				ret [index] = o;
				index++;
			}

		return ret;
	}

	public static basicUnitEditor inst;
	/// <summary>
	/// Creates cu before Start, so Update and RefreshJobs always have a unit to edit.
	/// </summary>
	void Awake (){
		inst = this;
		cu = new challengeUnit ();
	}
	challengeUnit cu;
	public SpriteRenderer[] abilityIcons;
	public menuButton colorButton;
	public TextMesh class0;
	fjob[][] ffff;
	public TextMesh class1;
	public TextMesh class2;
	public TextMesh levelNum;
	public TextMesh hpNum;
	public menuButton levelIncrement;
	public menuButton levelDecrement;
	public menuButton hpIncrement;
	public menuButton hpDecrement;
	public menuButton class0Increment;
	public menuButton class0Decrement;
	public menuButton class1Increment;
	public menuButton class1Decrement;
	public menuButton class2Increment;
	public menuButton class2Decrement;
	fjob[] jobs;
	fjob[] upgrade1;
	fjob[] upgrade2;
	ability[] aa;
	int[] jobIndex;

	// Use this for initialization
	void Start ()
	{
		jobIndex = new int[3];
		jobIndex [1] = -1;
		jobIndex [2] = -1;
		RefreshJobs ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Switching team can make jobs[0] invalid, in which case RefreshJobs resets the slots to
		// Soldier.
		if (colorButton.ClickOn ()) {
			if (cu.team == 0)
				cu.team = 1;
			else
				cu.team = 0;
			RefreshJobs ();
		}
		colorButton.GetComponent<SpriteRenderer> ().color = manager.GetTeamColor (cu.team, commandable: true, potentialAlly: false);
		IncrementDecrement (class0Decrement, class0Increment,0);
		IncrementDecrement (class1Decrement, class1Increment,1);
		// The second upgrade can only be chosen once the first one is set.
		if (jobs [1] != fjob.NONE) {
			class2Decrement.gameObject.SetActive (true);
			class2Increment.gameObject.SetActive (true);
			IncrementDecrement (class2Decrement, class2Increment,2);
		} else {
			class2Decrement.gameObject.SetActive (false);
			class2Increment.gameObject.SetActive (false);
		}
		// Health cycles: raising it past 50 gives 0, and lowering it to 0 or below gives 50.
		if (hpIncrement.ClickOn ()) {
			cu.health++;
			if (cu.health > 50) {
				cu.health = 0;
			}
		}
		if (hpDecrement.ClickOn ()) {
			cu.health--;
			if (cu.health <= 0) {
				cu.health = 50;
			}
		}
		// Level cycles from 1 to 30, and each change re-rolls health for the new level.
		if (levelIncrement.ClickOn ()) {
			cu.level++;
			if (cu.level > 30) {
				cu.level = 1;
			}
			RefreshHealth ();
		}
		if (levelDecrement.ClickOn ()) {
			cu.level--;
			if (cu.level <1) {
				cu.level = 30;
			}

			RefreshHealth ();
		}
	}
	void RefreshHealth(){
		man m = new man ();
		m.level = cu.level;
		DateTime d = DateTime.Now;
		// Seeds Unity's generator from the clock (millisecond plus 1000 times second) and passes
		// that seed to the man, so each call rolls a new vitality, which becomes the health.
		UnityEngine.Random.InitState (d.Millisecond+1000*DateTime.Now.Second);
		m.jobType = cu.currentJob;
		m.previousJobs = cu.prevJobs;
		m.seed = UnityEngine.Random.seed;
		m.noName = true;
		m.GenerateRandom = true;
		m.KickStart ();
		cu.health = m.vitality;
		hpNum.text = cu.health.ToString ();
	}
	/// <summary>
	/// Steps slot ji through its options. Slot 0 wraps at both ends, while upgrade slots pass
	/// through none; with three options, raising slot 1 goes none, 0, 1, 2, none.
	/// </summary>
	void IncrementDecrement(menuButton dec, menuButton inc, int ji){
		fjob[] ff = ffff[ji];
		if (dec.ClickOn ()) {
			jobIndex [ji]--;
			if (jobIndex [ji] <= -1) {//if we go past the limit
				if (ji == 0) {
					jobIndex [ji] = ff.Length - 1;//we wrap aroud
				} else {
					jobIndex [ji] = -1;
					jobs [ji] = fjob.NONE;//or we can just empty it
					RefreshJobs ();
					return;
				}
			}
			if (jobIndex [ji] < -1) {
				jobs [ji] = ff [jobIndex[ji]];
			} else if (jobIndex [ji] == -1) {
				jobs [ji] = fjob.NONE;
			} else {
				jobs [ji] = ff [jobIndex[ji] ];
			}
			RefreshJobs ();
		} else if (inc.ClickOn ()) {
			jobIndex [ji]++;
			if (jobIndex [ji] >= ff.Length) {//if we go past the limit
				if (ji == 0) {
					jobIndex[ji] = 0;//we wrap aroud
					jobIndex [ji] = 0;
					jobs [ji] = ff [jobIndex[ji]];
				} else {
					jobIndex[ji] = -1;
					jobIndex [ji] = -1;
					jobs [ji] = fjob.NONE;//or we can just empty it
				}
			} else {
				jobs [ji] = ff [jobIndex[ji] ];
			}
			RefreshJobs ();
		}
	}

	void LateUpdate ()
	{

		levelNum.text = cu.level.ToString ();
		hpNum.text = cu.health.ToString ();
	}

	void RefreshJobs(){
		// jobs[0] must be a starting class for the current team; otherwise all three slots are
		// reset.
		if (jobs == null || !StartingClasses().Contains(jobs[0])) {
			jobs = new fjob[3];
			jobs [0] = fjob.Soldier;
			jobs [1] = fjob.NONE;
			jobs [2] = fjob.NONE;
			jobIndex [0] = 0;
			jobIndex [1] = -1;
			jobIndex [2] = -1;
		} else {
			upgrade1 = rankUpScreen.UpgradesForClass (jobs [0],-1).ToArray();
			// An upgrade is kept only if rankUpScreen lists it as an upgrade of the slot before.
			// NONE always passes, and clearing slot 1 also clears slot 2.
			if (!JobContained (upgrade1, jobs [1]))
				jobs [1] = fjob.NONE;
			if (jobs [1] == fjob.NONE) {
				jobs[2] = fjob.NONE;
				upgrade2 = new fjob[0];
			} else {
				upgrade2 = rankUpScreen.UpgradesForClass (jobs [1],-1).ToArray();
				if (!JobContained (upgrade2, jobs [2]))
					jobs [2] = fjob.NONE;
			}
		}
		ffff = new fjob[3][];
		for (int i = 0; i < 3; i++) {
			ffff [i] = GetClasses (i).ToArray ();
			// Rebuilds the option lists and realigns each index with its job, using -1 for NONE or
			// for a job that is not in the list.
			if (jobIndex [i] < 0 || jobIndex [i] >= ffff [i].Length || ffff [i] [jobIndex [i]] != jobs [i])
				jobIndex [i] = jobs [i] == fjob.NONE ? -1 : Array.IndexOf (ffff [i], jobs [i]);
		}

		// Slots fill from the front, so amt counts the set slots. For example, jobs {Swordsman,
		// Knight, NONE} give amt 2, currentJob Knight and prevJobs {Swordsman}. jobs[0] is never
		// NONE here, so amt is at least 1.
		int amt = 0;
		for (int i = 0; i < jobs.Length; i++) {
			if (jobs [i] != fjob.NONE)
				amt++;
		}

		if (jobs [0] != fjob.NONE) {
			class0.text = jobs [0].ToString ();
			class0.color = Color.white;
		} else {
			class0.text = "No class set";
			class0.color = new Color (1, 1, 1, .5f);
		}
		if (jobs [1] != fjob.NONE) {
			class1.text = jobs [1].ToString ();
			class1.color = Color.white;
		} else {
			class1.text = "No upgrade set";
			class1.color = new Color (1, 1, 1, .5f);
		}
		if (jobs [2] != fjob.NONE) {
			class2.text = jobs [2].ToString ();
			class2.color = Color.white;
		} else {
			class2.text = "No class set";
			class2.color = new Color (1, 1, 1, .5f);
		}

		cu.currentJob = jobs [amt - 1];
		cu.prevJobs = new fjob[amt - 1];
		for (int i = 0; i < amt - 1; i++) {
			if (jobs [i] != fjob.NONE) {
				cu.prevJobs [i] = jobs [i];
			}
		}
		RefreshAbilities ();
		RefreshHealth ();
	}
	bool JobContained(fjob[] list, fjob search){
		if (search == fjob.NONE)
			return true;
		if (list == null)
			return false;
		foreach (fjob f in list)
			if (f == search)
				return true;
		return false;
	}

	/// <summary>
	/// Fills four icon slots: the starting class's ability and defensive ability, then one ability
	/// per upgrade. A null ability hides its icon, and abilityIcons needs at least four entries.
	/// </summary>
	void RefreshAbilities(){
		aa = new ability[4];
		aa [0] = abilityPrefabs.GetAbilityFromJob (jobs [0]);
		aa [1] = abilityPrefabs.GetDefensiveAbilityFromJob (jobs [0]);
		aa [2] = abilityPrefabs.GetAbilityFromJob (jobs [1]);
		aa [3] = abilityPrefabs.GetAbilityFromJob (jobs [2]);
		for (int i = 0; i < 4; i++) {
			if (aa [i] != null) {
				abilityIcons [i].gameObject.SetActive (true);
				abilityIcons [i].sprite = aa [i].GetSprite ();
			} else {
				abilityIcons [i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Returns a new challengeUnit built from cu rather than cu itself.
	/// </summary>
	public challengeUnit Export(){
		challengeUnit cuh = new challengeUnit (cu);
		Debug.Log (cuh.currentJob);
		return cuh;
	}
}
