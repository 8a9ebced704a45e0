/*
 * Holds a serializable combat character: looks, current and previous jobs, level and experience,
 * base stats, equipment and abilities. The stat properties add equipment modifiers to the
 * underscore base values and floor the sum at zero, while their setters write only the base.
 * KickStart fills the man from a named character or random generation, applies job starting stats,
 * levels up to the stored level and rebuilds abilities. Equipment and abilities are
 * non-serialized, so ReadToSerializedItems flattens them to type-name lists and
 * ReadFromSerializedItems rebuilds them from those lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class man : GetMan
{
	/// <summary>
	/// When true and no named character is set, KickStart randomizes looks, name and stat bias.
	/// </summary>
	[System.NonSerialized]
	public bool GenerateRandom = false;
	[System.NonSerialized]
	public bool noName = false;
	/// <summary>
	/// Reseeds Unity's global Random in SetStartingStats and LevelUp. Generate assigns it.
	/// </summary>
	[System.NonSerialized]
	public int seed = 0;
	public string special = string.Empty;
	
	private float[] statBias;
	
	public string name;
	/// <summary>
	/// When not None, KickStart copies looks, job and sprites from this character's preset values.
	/// </summary>
	public flamChar currentCharacter = flamChar.None;
	public SerializedColor hairColor;
	public SerializedColor skinColor;
	public int hairType = 0;
	/// <summary>
	/// Counts men made by Generate. Seeds are the clock millisecond plus 1000 times this count, so
	/// two men made in the same millisecond still differ, e.g. count 3 at 250 ms gives 3250.
	/// </summary>
	public static int manCount = 0;
	
	public fjob jobType;
	public fjob[] previousJobs;
	public int level = 0;
	
	public string customTorsoCallString = string.Empty;
	
	/// <summary>
	/// Base stats without equipment. The public properties of the same name add the item modifiers
	/// when read.
	/// </summary>
	public int _vitality = 10;
	public int _strength = 1;
	public int _speed = 1;
	public int _range = 1;
	
	/// <summary>
	/// Lets vitality reads pick the unit's current ability for weapon modifiers.
	/// </summary>
	[System.NonSerialized]
	private unit _unit;
	/// <summary>
	/// Ability handed to the weapon stat modifiers. RunAbilityCheck sets it, and SetAbilityStats
	/// sets it briefly.
	/// </summary>
	[System.NonSerialized]
	private ability _active_ability = null;
	
	public void SetUnitReference(unit u)
	{
		_unit = u;
	}
	
	/// <summary>
	/// Swaps in a while the ability takes this man's stats and each equipped item adjusts it, then
	/// restores the old value. Strength, speed and range reads made meanwhile see a. Vitality
	/// reruns RunAbilityCheck and may replace it when a unit is attached.
	/// </summary>
	public void SetAbilityStats(ability a)
	{
		ability oldA = _active_ability;
		_active_ability = a;
		
		a.SetStats(this, true);
		if(currentWeapon != null)
		{
			currentWeapon.AdjustAbilityStats(a);
		}
		if(currentAccessory != null)
		{
			currentAccessory.AdjustAbilityStats(a);
		}
		if(currentConsumable != null)
		{
			currentConsumable.AdjustAbilityStats(a);
		}
		
		_active_ability = oldA;
	}
	
	/// <summary>
	/// Prefers the unit's usingPower over its aimingPower, or null if it has neither. With no unit
	/// attached, the previous value is kept.
	/// </summary>
	private void RunAbilityCheck()
	{
		if(_unit == null)
		{
			return;
		}
		_active_ability = null;
		if(_unit.aimingPower != null)
		{
			_active_ability = _unit.aimingPower;
		}
		if(_unit.usingPower != null)
		{
			_active_ability = _unit.usingPower;
		}
	}
	
	/// <summary>
	/// Returns man's vitality after accounting for all equipables and negative modifers.
	/// </summary>
	/// <value>The vitality.</value>
	public int vitality
	{
		get
		{
			// Only vitality refreshes the active ability. Strength, speed and range use whatever
			// value is left at the time.
			RunAbilityCheck();
			int i = _vitality;
			if (currentWeapon != null)
			{
				i += currentWeapon.Vitality(_active_ability);
			}
			if (currentAccessory != null)
			{
				i += currentAccessory.Vitality();
			}
			if (currentConsumable != null)
			{
				i += currentConsumable.Vitality();
			}
			
			// Floors the total at zero: base 10 with a -14 weapon modifier reads 0, while
			// _vitality stays 10.
			i = Mathf.Max(i, 0);
			return i;
		}
		set
		{
			// Writes only the base, so vitality = vitality bakes the current equipment bonus into
			// the base.
			_vitality = value;
		}
	}

	/// <summary>
	/// Returns man's strength after accounting for all equipables and negative modifers.
	/// </summary>
	/// <value>The strength.</value>
	public int strength
	{
		get
		{
			int i = _strength;
			if (currentWeapon != null)
			{
				i += currentWeapon.Strength(_active_ability);
			}
			if (currentAccessory != null)
			{
				i += currentAccessory.Strength();
			}
			if (currentConsumable != null)
			{
				i += currentConsumable.Strength();
			}
			
			i = Mathf.Max(i, 0);
			return i;
		}
		set
		{
			_strength = value;
		}
	}

	/// <summary>
	/// Returns a man's base speed after accounting for all equipables and negative modifiers.
	/// </summary>
	/// <value>The speed.</value>
	public int speed
	{
		get
		{
			int i = _speed;
			if (currentWeapon != null)
			{
				i += currentWeapon.Speed(_active_ability);
			}
			if (currentAccessory != null)
			{
				i += currentAccessory.Speed();
			}
			if (currentConsumable != null)
			{
				i += currentConsumable.Speed();
			}
			
			i = Mathf.Max(i, 0);
			return i;
		}
		set
		{
			_speed = value;
		}
	}

	/// <summary>
	/// Returns a man's base range after accounting for all equipables and negative modifiers.
	/// </summary>
	/// <value>The range.</value>
	public int range
	{
		get
		{
			int i = _range;
			if (currentWeapon != null)
			{
				i += currentWeapon.Range(_active_ability);
			}
			if (currentAccessory != null)
			{
				i += currentAccessory.Range();
			}
			if (currentConsumable != null)
			{
				i += currentConsumable.Range();
			}
			
			i = Mathf.Max(i, 0);
			return i;
		}
		set
		{
			_range = value;
		}
	}
	
	/// <summary>
	/// Returns a man's base armor after accounting for all equipables and negative modifiers.
	/// </summary>
	/// <returns>The defense.</returns>
	public int Defense()
	{
		// Unlike the stat properties, armor has no zero floor and passes no ability to the weapon.
		int i = baseArmor;
		if (currentWeapon != null)
		{
			i += currentWeapon.Armor();
		}
		if (currentAccessory != null)
		{
			i += currentAccessory.Armor();
		}
		if (currentConsumable != null)
		{
			i += currentConsumable.Armor();
		}
		return i;
	}
	/// <summary>
	/// Returns a man's base armor after accounting for all equipables and negative modifiers.
	/// </summary>
	/// <returns>The armor.</returns>
	public int Armor()
	{
		return Defense();
	}
	
	public int baseArmor = 0;
	
	[System.NonSerialized]
	public int experience = 0;
	/// <summary>
	/// Pending experience kept apart from AddExperience, which never reads it.
	/// </summary>
	int experienceQueue = 0;
	
	[System.NonSerialized]
	public Sprite customFront;
	[System.NonSerialized]
	public Sprite customBack;
	
	[System.NonSerialized]
	public bool neutralStatBias = false;
	
	public void LoadFromCustomTorsoCallString()
	{
		if (customTorsoCallString.Equals(string.Empty))
		{
			return;
		}
		// The first two loaded sprites become front and back. With fewer than two, the custom
		// sprites are left unchanged.
		Sprite[] l = Resources.LoadAll<Sprite>("bodySets/chars/body_" + customTorsoCallString);
		
		if(l != null && l.Length >= 2)
		{
			customFront = l[0];
			customBack = l[1];
		}
	}
	
	public int extraHeight;

	[System.NonSerialized]
	public int helmetType = -1;
	[System.NonSerialized]
	public int toolType = -1;
	
	[System.NonSerialized]
	private battleWeapon
		_currentWeapon;
	[System.NonSerialized]
	private battleAccessory
		_currentAccessory;
	[System.NonSerialized]
	private battleConsumable
		_currentConsumable;

	public battleWeapon currentWeapon
	{
		get
		{
			return _currentWeapon;
		}
		set
		{
			// Assigning an item binds its selfMan to this man. Setting null leaves the old item's
			// selfMan as it was.
			if(value != null)
			{
				value.selfMan = this;
			}
			_currentWeapon = value;
		}
	}
	
	public battleAccessory currentAccessory
	{
		get
		{
			return _currentAccessory;
		}
		set
		{
			if(value != null)
			{
				value.selfMan = this;
			}
			_currentAccessory = value;
		}
	}

	
	public battleConsumable currentConsumable
	{
		get
		{
			return _currentConsumable;
		}
		set
		{
			if(value != null)
			{
				value.selfMan = this;
			}
			_currentConsumable = value;
		}
	}
	
	public void RemoveConsumable()
	{
		currentConsumable = null;
	}
	
	/// <summary>
	/// Type names of the equipped items, written by ReadToSerializedItems and read back by
	/// ReadFromSerializedItems.
	/// </summary>
	public List<string> serialized_items;
	
	public List<string> ability_names = new List<string>();
	
	public int cost = 0;
	
	[System.NonSerialized]
	[XmlIgnore]
	public ability[] powers;
	
	[System.NonSerialized]
	public bool dead;
	[System.NonSerialized]
	public bool knockout = false;
	
	public string mobName = string.Empty;
	
	[System.NonSerialized]
	public string overrideWeapon = string.Empty;
	
	/// <summary>
	/// Copies fields and looks up equipment and abilities again by name instead of reusing the
	/// source's references. m.powers must be non-null. special, cost, mobName and the name lists
	/// are not copied.
	/// </summary>
	public man(man m)
	{
		GenerateRandom = m.GenerateRandom;
		noName = m.noName;
		seed = m.seed;
		name = m.name;
		hairColor = m.hairColor;
		skinColor = m.skinColor;
		hairType = m.hairType;

		jobType = m.jobType;
		previousJobs = tools.DuplicateArray(m.previousJobs);
		level = m.level;

		_vitality = m._vitality;
		_strength = m._strength;
		_speed = m._speed;
		_range = m._range;

		baseArmor = m.baseArmor;
		experience = m.experience;

		currentCharacter = m.currentCharacter;
		customFront = m.customFront;
		customBack = m.customBack;

		this.toolType = m.toolType;
		extraHeight = m.extraHeight;
		
		if(m.currentWeapon != null)
		{
			// Looks items up by their name property, whereas the serialized lists store type
			// names.
			currentWeapon = (battleWeapon)getBattleEquipable.GetBattleEquipable(m.currentWeapon.name);
		}
		if(m.currentAccessory != null)
		{
			currentAccessory = (battleAccessory)getBattleEquipable.GetBattleEquipable(m.currentAccessory.name);
		}
		if(m.currentConsumable != null)
		{
			currentConsumable = (battleConsumable)getBattleEquipable.GetBattleEquipable(m.currentConsumable.name);
		}
		powers = new ability[m.powers.Length];
		for(int i = 0; i < powers.Length; i ++)
		{
			if(m.powers[i] != null)
			{
				// Rebuilds each ability from its type name. Null slots stay null.
				powers[i] = ability.GetAbility(m.powers[i].GetType().ToString());
			}
		}
	}
	
	public man()
	{
		jobType = fjob.NONE;
		name = string.Empty;
	}
	
	public void ReadToSerializedItems()
	{
		serialized_items = new List<string>();
		if(currentWeapon != null)
		{
			serialized_items.Add (currentWeapon.GetType().ToString());
		}
		if(currentAccessory != null)
		{
			serialized_items.Add (currentAccessory.GetType().ToString());
		}
		if(currentConsumable != null)
		{
			serialized_items.Add (currentConsumable.GetType().ToString());
		}
		
		ability_names = new List<string>();
		// Stops at the first empty slot, so abilities after a gap are not recorded.
		for(int i = 0; i < powers.Length; i ++)
		{
			if(powers[i] == null)
			{
				break;
			}
			ability_names.Add (powers[i].GetType().ToString());
		}
	}
	
	public void ReadFromSerializedItems()
	{
		// Rebuilds abilities only when none are loaded, so an existing powers array wins over
		// ability_names.
		if(ability_names != null && (powers == null || powers.Length == 0))
		{
			powers = new ability[ability_names.Count];
			
			for(int i = 0; i < ability_names.Count; i ++)
			{
				powers[i] = ability.GetAbility(ability_names[i]);
			}
		}
		
		if(serialized_items == null)
		{
			serialized_items = new List<string>();
		}
		else
		{
			// Each item fills the slot of its kind, and a later entry of the same kind replaces an
			// earlier one. Null or unknown names are skipped.
			for(int i = 0; i < serialized_items.Count; i ++)
			{
				string s = serialized_items[i];
				if(s == null)
				{
					continue;
				}
				
				battleEquipable be = getBattleEquipable.GetBattleEquipable(s);
				if(be == null)
				{
					continue;
				}
				
				if(be is battleWeapon)
				{
					currentWeapon = (battleWeapon)be;
				}
				else if(be is battleConsumable)
				{
					currentConsumable = (battleConsumable)be;
				}
				else if(be is battleAccessory)
				{
					currentAccessory = (battleAccessory)be;
				}
			}
		}
	}
	
	public void CalculateCost(bool remove_banned_items = false)
	{
		// Optionally drops items the multiplayer client rejects and re-syncs the name lists if any
		// were dropped, then prices the man.
		if(remove_banned_items)
		{
			bool changes_Made = false;
			if(!NetGamesClient.ItemIsUsable(currentWeapon))
			{
				currentWeapon = null;
				changes_Made = true;
			}
			if(!NetGamesClient.ItemIsUsable(currentAccessory))
			{
				currentAccessory = null;
				changes_Made = true;
			}
			if(!NetGamesClient.ItemIsUsable(currentConsumable))
			{
				currentConsumable = null;
				changes_Made = true;
			}

			if(changes_Made)
			{
				ReadToSerializedItems();
			}
		}
		cost = MultiplayerCosts.CalculateCost(this);
	}
	
	public bool IsMob()
	{
		// A man counts as a mob whenever mobName is non-empty. CheckIfJobIsMob and
		// GenerateFromCharacter set it.
		return !mobName.Equals(string.Empty);
	}
	
	public string StatsString()
	{
		string s = "VITALITY\n" +
			"\t\t\t" + vitality + "\n" +
				"STRENGTH\n" +
				"\t\t\t" + strength + "\n" +
				"DEFENSE\n" +
				"\t\t\t" + Defense() + "\n" +
				"SPEED\n" +
				"\t\t\t" + speed + "\n" +
				"RANGE\n" +
				"\t\t\t" + range
				;
		
		return s;
	}
	
	public void ResetPower()
	{
		GeneratePowerFromJob();
	}
	
	public void SetStats(int nlevel, int nexperience, int nvitality, int nstrength, int ndefense, int nspeed, int nrange)
	{
		level = nlevel;
		experience = nexperience;
		vitality = nvitality;
		strength = nstrength;
		speed = nspeed;
		range = nrange;
	}
	
	/// <summary>
	/// Replaces the slot matching the item's kind. Any non-null item returns true, even one that
	/// matches no slot.
	/// </summary>
	public bool GiveItem(battleEquipable be)
	{
		if(be == null)
		{
			return false;
		}
		
		if(be is battleWeapon)
		{
			currentWeapon = ((battleWeapon)be);
		}
		else if(be is battleAccessory)
		{
			currentAccessory = ((battleAccessory)be);
		}
		else if(be is battleConsumable)
		{
			currentConsumable = (battleConsumable)be;
		}
		
		return true;
	}
	
	public void CheckIfJobIsMob()
	{
		// Overwrites mobName only when the job has one, so otherwise an existing value stays.
		if(fgm.GetMobName(jobType) != null)
		{
			mobName = fgm.GetMobName(jobType);
		}
	}
	
	public override string ToString()
	{
		return
		"Man: " + name + "\n" +
		"Level: " + level + "\n" +
		"Class: " + jobType + "\n" +
		"Vitality: " + vitality + "\n" +
		"Strength: " + strength + "\n" +
		"Speed: " + speed + "\n" +
		"Range: " + range;
	}

	[System.NonSerialized]
	public int maxAbilities = -1;

	public void KickStart()
	{
		if(currentCharacter != flamChar.None)
		{
			GenerateFromCharacter();
		}
		else if(GenerateRandom)
		{
			Generate();
			if(noName)
			{
				name = jobNames.JobName(jobType);
			}
		}
		
		// Indexes 0, 1, 3 and 4 map to vitality, strength, speed and range. Index 2 is not read,
		// as in every stat table used here.
		int[] stats = jobStatInfo.GetStartingStats(jobType);
		
		vitality = stats[0];
		strength = stats[1];
		speed = stats[3];
		range = stats[4];
		
		CheckIfJobIsMob();
		// The stored level is the target: level resets to 1 and LevelUp runs once per missing
		// level, so a stored 4 gives three LevelUp calls.
		int lv= level;
		level = 1;
		InstaLevelTo(lv);
		
		GeneratePowerFromJob();
	}
	
	void GenerateFromCharacter()
	{
		charValues cv = characterManager.GetCharValues(currentCharacter);
		hairColor = cv.hairColor;
		hairType = cv.hairType;
		skinColor = cv.skinColor;
		mobName = cv.mobName;
		// b stays true with no previous jobs or when already on the starting job. Otherwise it
		// becomes false if any previous job is set.
		bool b = true;
		
		if(previousJobs == null || jobType == cv.beginningJob)
		{
			b = true;
		}
		else
		{
			for(int i = 0; i < previousJobs.Length; i ++)
			{
				if(previousJobs[i] != fjob.NONE)
				{
					b = false;
				}
			}
		}
		
		// Applies the preset job, previous jobs and sprites when the job is unset or b holds.
		// Otherwise the custom sprites are cleared.
		if(jobType == fjob.NONE || b)
		{
			customFront = cv.customFront;
			customBack = cv.customBack;
			
			jobType = cv.beginningJob;
			if(cv.prevJobs != null)
			{
				previousJobs = cv.prevJobs;
			}
		}
		else
		{
			customFront = null;
			customBack = null;
		}
		name = currentCharacter.ToString();
	}

	
	public void GeneratePreviousJobs()
	{
		
		return;
	}
	
	public void GeneratePowerFromJob()
	{
		// A job value of zero or below yields an empty ability list.
		if(jobType <= 0)
		{
			powers = new ability[0];
			return;
		}
		else
		{
			// At least four slots: one per job, one defensive from the first previous job, then the
			// current job.
			powers = new ability[previousJobs == null ? 4 : Mathf.Max(4, previousJobs.Length + 2)];
		}
		
		// j is the next free slot, and null lookups don't advance it. Two previous jobs give size
		// 4: prev0 ability, prev0 defensive, prev1 ability, current ability.
		int j = 0;
		
		if(previousJobs == null)
		{
			previousJobs = new fjob[0];
		}
		
		// Each previous job takes one slot, plus the defensive ability of the first one.
		for(int i = 0; i < previousJobs.Length; i ++)
		{
			powers[j] = abilityPrefabs.GetAbilityFromJob(previousJobs[i]);
			if(powers[j] != null)
			{
				j ++;
			}
			if(i == 0)
			{
				powers[j] = abilityPrefabs.GetDefensiveAbilityFromJob(previousJobs[i]);
				if(powers[j] != null)
				{
					j ++;
				}
			}
		}
		
		powers[j] = abilityPrefabs.GetAbilityFromJob(jobType);
		if(powers[j] != null)
		{
			j ++;
		}

		// Only a man with no previous jobs gets his own job's defensive ability, e.g. slots 0 and
		// 1 of 4.
		if(previousJobs == null || previousJobs.Length == 0)
		{
			powers[j] = abilityPrefabs.GetDefensiveAbilityFromJob(jobType);
		}
		
		// A maxAbilities of n keeps the first n slots, so 2 empties slots 2 and 3. A value of -1
		// means no cap.
		if(maxAbilities >= 0)
		{
			for(int i = 0; i < powers.Length; i ++)
			{
				if(i > maxAbilities-1)
				{
					powers[i] = null;
				}
			}
		}
	}
	
	void Generate()
	{
		manCount ++;
		
		// Millisecond ranges 0 to 999, so each count keeps its own thousand.
		seed = (System.DateTime.Now.Millisecond) + 1000 * manCount;
		hairType = spriteRef.RandomHairInt(seed);
		hairColor = spriteRef.RandomHairColor(seed + 1);
		skinColor = spriteRef.RandomSkinColor(seed + 2);
		name = nameGen.GetRandomName(seed + 3);

		// Neutral bias gives equal weights. Otherwise a seeded shuffle of a preset is used.
		statBias = new float[5];
		if(neutralStatBias)
		{
			statBias = new float[]{1, 1, 1, 1, 1};
		}
		else
		{
			statBias = man.RandomStatBias(seed);
		}
	}
	
	public string Name()
	{
		return nameGen.Capitalize(name);
	}
	
	public void Promote(fjob nouJob)
	{
		// Pushes the current job onto previousJobs: job A with [B] promoted to C gives job C with
		// [B, A].
		if(previousJobs != null && previousJobs.Length >= 1)
		{
			fjob[] nouJobs = new fjob[previousJobs.Length + 1];
			
			//transfer current previous jobs into nouJobs
			for(int i = 0; i < previousJobs.Length; i ++)
			{
				nouJobs[i] = previousJobs[i];
			}
			nouJobs[nouJobs.Length-1] = jobType;
			
			jobType = nouJob;
			previousJobs = nouJobs;
		}
		else
		{
			fjob[] ahhh = new fjob[1];
			ahhh[0] = jobType;
			
			jobType = nouJob;
			
			previousJobs = ahhh;
		}
		
		// Column 5 of the new job's table is a one-off promotion bonus added to vitality,
		// strength, speed and range.
		int[,] statals = fgm.GetJobArray(nouJob);
		
		_vitality += statals[0,5];
		_strength += statals[1,5];
		_speed += statals[3,5];
		_range += statals[4,5];
		
		GeneratePowerFromJob();
	}
	
	public void Demote()
	{
		// Reverses Promote by subtracting the current job's column-5 bonus and restoring the last
		// previous job. Abilities are not regenerated here.
		if(previousJobs == null || previousJobs.Length == 0)
		{
			return;
		}
		
		int[,] statals = fgm.GetJobArray(jobType);
		
		_vitality -= statals[0,5];
		_strength -= statals[1,5];
		_speed -= statals[3,5];
		_range -= statals[4,5];
		
		fjob[] demotedPreviousJobs = new fjob[previousJobs.Length-1];
		
		jobType = previousJobs[previousJobs.Length-1];
		for(int i = 0; i < demotedPreviousJobs.Length; i ++)
		{
			demotedPreviousJobs[i] = previousJobs[i];
		}
		previousJobs = demotedPreviousJobs;
	}
	
	public void TestRandomize(int seed)
	{
		// Picks a random job when unset, rebuilds stats from the man's seed at level 1, then
		// levels back to the stored level.
		int lv = level;
		if(jobType == fjob.NONE)
		{
			jobType = (fjob)(1 + Mathf.FloorToInt(Random.value*7f));
		}
		SetStartingStats();
		InstaLevelTo(lv);
	}
	
	public void SetStats(int lv, int vit, int str, int def, int spd, int rng)
	{
		// Gains are added on top of the given values while levelling from the current level to lv.
		// A lv at or below the current level adds nothing.
		vitality = vit;
		strength = str;
		speed = spd;
		range = rng;
		
		InstaLevelTo(lv);
	}
	
	public void SetStartingStats()
	{
		// Resets base stats, then applies five job boons at level 1, each seeded with seed plus
		// its index.
		ClearStats();
		
		Random.InitState(seed);
		
		level = 1;
		for(int i = 0; i < 5; i ++)
		{
			StatBoost(seed + i);
		}
	}
	
	public void ClearStats()
	{
		vitality = 10;
		strength = 1;
		speed = 1;
		range = 1;
	}
	
	public void StatBoost(int bseed)
	{
		if(statBias == null)
		{
			statBias = new float[5];
		}
		
		// Reseeds Unity's global Random first, so any draw made while reading the boon repeats for
		// the same seed.
		Random.InitState(bseed);
		
		int[] gains = jobNames.GetLevelBoon(jobType);
		_vitality += gains[0];
		_strength += gains[1];
		_speed += gains[3];
		_range += gains[4];
	}
	
	public void LevelUp()
	{
		if(statBias == null)
		{
			statBias = new float[5];
		}
		
		//Level up stats based on how many levels the man has, not how many times he's leveled up.
		Random.InitState(seed + 100 * level);
		// Level rises before gains are fetched, so going from 3 to 4 applies the level-4 boon.
		// LevelDown removes the current level's boon before decrementing.
		level ++;
		
		int[] gains = jobStatInfo.GetLevelBoon(jobType, level);
		_vitality += gains[0];
		_strength += gains[1];
		_speed += gains[3];
		_range += gains[4];
	}
	
	public void LevelDown()
	{
		int[] gains = jobStatInfo.GetLevelBoon(jobType, level);
		_vitality -= gains[0];
		_strength -= gains[1];
		_speed -= gains[3];
		_range -= gains[4];
		
		level --;
	}
	//returns true if experience results in level changes
	public bool AddExperience(int i)
	{
		// Loops so one gain can cross several levels: at level 1 with 20 experience, 8 is spent to
		// reach level 2, and 12 stays because 16 is needed.
		experience += i;
		
		bool b = false;
		
		//resolve experience levelUps
		while(experience >= ExperienceToLevel())
		{
			experience -= ExperienceToLevel();
			LevelUp();
			b = true;
		}
		
		return b;
	}
	
	public int ExperienceToLevel()
	{
		// The threshold grows with level: 8 to leave level 1, 16 to leave level 2.
		return 8 * level;
	}
	
	//To be used to gather xp at the end of a match and add full values to players after the game concludes.
	public void AddToExperienceQueue(int i)
	{
		experienceQueue += i;
	}

	public void ExperienceQueueReset()
	{
		experienceQueue = 0;
	}

	public int ExperienceQueue()
	{
		return experienceQueue;
	}
	
	public void InstaLevelTo(int lv)
	{
		// Never levels down: a target at or below the current level does nothing.
		for(int i = level; i < lv; i ++)
		{
			LevelUp();
		}
	}
	
	public int GetFullHP()
	{
		// Vitality 10 gives 4.5, rounded up to 5 HP.
		return Mathf.CeilToInt(vitality * 0.45f);
	}
	
	public static man[] CopyArray(man[] m)
	{
		// Each element goes through the copy constructor, so a null element throws.
		man[] n = new man[m.Length];
		for(int i = 0; i < m.Length; i ++)
		{
			n[i] =  new man(m[i]);
		}
		return n;
	}
	
	public static float[] RandomStatBias(int seed)
	{
		// Reseeding makes the same seed give the same bias. The second preset has a 35% chance and
		// the third 30% of those, then each slot swaps with a random one.
		Random.InitState(seed);
		float[] stats = new float[5]{0.2f, 0.4f, 0.5f, 0.6f, 0.8f};
		
		if(Random.value < 0.35f)
		{
			stats = new float[5]{0.2f, 0.2f, 0.5f, 0.9f, 0.9f};
			if(Random.value < 0.3f)
			{
				stats = new float[5]{0.2f, 0.6f, 0.9f, 0.9f, 0.9f};
			}
		}
		
		for(int i = 0; i < 5; i ++)
		{
			float f = stats[i];
			int r = Mathf.FloorToInt(Random.value*5);
			stats[i] = stats[r];
			stats[r] = f;
		}
		
		return stats;
	}
    /// <summary>
    /// Returns this man itself. The flag is ignored.
    /// </summary>
    public man GetMan(bool _true = true) {
        return this;
    }

	public void RunRepair(JSONObject jso)
	{
		// Fields present in the record overwrite the name and all four base stats, with -1 passed
		// to JSOInt as the fallback.
		if(jso.HasField("firstName"))
		{
			name = NetIO.JSOString(jso.GetField("firstName"));
		}

		if(jso.HasField("vitality"))
		{
			_vitality = NetIO.JSOInt(jso.GetField("vitality"), -1);
			_strength = NetIO.JSOInt(jso.GetField("strength"), -1);
			_speed = NetIO.JSOInt(jso.GetField("speed"), -1);
			_range = NetIO.JSOInt(jso.GetField("range"), -1);
		}

		// Strips both the literal backslash-r text and real carriage returns from the name.
		if (name.Contains("\\r")) 
		{
			name = name.Replace("\\r", string.Empty);
		}
		if (name.Contains("\r")) 
		{
			name = name.Replace("\r", string.Empty);
		}
		
		// Equipment and abilities are then rebuilt from the serialized name lists.
		ReadFromSerializedItems();
	}
}
