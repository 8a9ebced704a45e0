/*
 * Persistent singleton holding the active save and a runtime copy of the hero, followers and seed.
 * SaveToHere copies from currentSave into those fields and HereToSave copies back, so SaveGame and
 * LoadGame pair the XML file calls with the matching copy. Save files are named "save" plus the
 * index plus ".xml", and a separate default save serves when no game is loaded. The static methods
 * all go through inst, so an instance must have run Awake first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml.Serialization;

public class currentGame : MonoBehaviour 
{
	public static currentGame inst;
	
	public save currentSave;
	
	public int currentSeed;
	
	public int[] possibleFollowerJobs;
	
	//RUNTIME ONLY//
	public mapLocationOLD currentLoc;
	public int saveIndex;
	
	public man hero;
	public man[] followers;
	
	void Awake()
	{
		// The first instance to wake keeps inst, and any later copy is destroyed.
		if(inst == null || inst == this)
			inst = this;
		else
		{
			Destroy(gameObject);
		}
		
		// Objects with names longer than five characters are removed as well, and give up the
		// instance if they became it.
		if(gameObject.name.Length > 5)
		{
			if(inst == this)
				inst = null;
			Destroy(gameObject);
		}
		
		DontDestroyOnLoad(gameObject);
	}
	
	public void ResetDead()
	{
	}
	
	
	
	
	
	
	public static void NewGame(man hero, int seed, int saveIndex)
	{		
		inst.currentSave = new save();
		inst.currentSave.hero = hero;
		
		inst.currentSave.path = "save" + saveIndex + ".xml";
		inst.currentSave.percentDone = 0;
		
		inst.currentSave.seed = seed;
		inst.currentSave.saveIndex = saveIndex;
		// When the name ends in a newline, the last two characters are cut from it.
		if(hero.name.ToCharArray()[hero.name.Length - 1] == '\n')
			hero.name = hero.name.Substring(0, hero.name.Length - 2);
		
		inst.currentSave.followers = inst.GenerateStartingFollowers(seed, (int) inst.currentSave.hero.jobType);
		
		inst.SaveFile();
		
		// Reading the just-written file back fills the runtime fields through SaveToHere.
		LoadGame(saveIndex);
		
		loadingScreen.LoadLevel(-1, "worldMap", 0, true, false);
	}
	
	public static void CreateDefaultSave(int seed)
	{
		inst.hero = new man();
		inst.hero.jobType = fjob.Soldier;
		inst.hero.seed = seed;
		// GenerateRandom is on only while KickStart runs, the same pattern used for followers
		// below.
		inst.hero.GenerateRandom = true;
		inst.hero.level = 7;
		inst.hero.KickStart();
		inst.hero.GenerateRandom = false;
		inst.hero.currentWeapon = new battleWeapon();
		
		if(inst.hero.name.ToCharArray()[inst.hero.name.Length - 1] == '\n')
			inst.hero.name = inst.hero.name.Substring(0, inst.hero.name.Length - 2);
		
		inst.followers = inst.GenerateStartingFollowers(seed, (int) inst.hero.jobType);
		
		inst.HereToSave();
		
		inst.currentSave.path = "defaultSave.xml";
		saveLoad.WriteXML(inst.currentSave, "defaultSave.xml");
	}
	
	void Update()
	{
		Input.simulateMouseWithTouches = true;
	}
	
	public man[] GenerateStartingFollowers(int seed, int heroJob)
	{
		// Seeding Unity's global generator makes the same seed give the same random sequence to
		// the calls that follow.
		UnityEngine.Random.InitState(seed);
		
		man[] tmp = new man[5];
		
		
		int[] jobs = new int[]{1, 6, 7, 8, 9};
		System.Collections.ArrayList availableJobs = new System.Collections.ArrayList(jobs);
		availableJobs.Remove(heroJob);
		
		
		
		int ind = 0;
		for(int i = 0; i < 5; ++i)
		{
			tmp[i] = new man();
			
			// Jobs cycle through possibleFollowerJobs, so with three entries the five followers
			// get entries 0, 1, 2, 0, 1.
			tmp[i].jobType = (fjob) possibleFollowerJobs[ind];
			ind++;
			if(ind >= possibleFollowerJobs.Length)
				ind = 0;
			
			// Each follower gets its own seed: with seed 5 they are 7, 1007, 2007, 3007 and 4007.
			tmp[i].seed = i * 1000 + seed + 2;
			tmp[i].GenerateRandom = true;
			tmp[i].level = 7;
			tmp[i].KickStart();
			tmp[i].GenerateRandom = false;
			tmp[i].currentWeapon = new battleWeapon();
			
			if(tmp[i].name.ToCharArray()[tmp[i].name.Length - 1] == '\n')
				tmp[i].name = tmp[i].name.Substring(0, tmp[i].name.Length - 2);
		}
		
		return tmp;
	}
	
	public void SaveToHere()
	{
		hero = currentSave.hero;
		
		followers = currentSave.followers;
		currentSeed = currentSave.seed;
		
		inst.saveIndex = currentSave.saveIndex;
	}
	
	/// <summary>
	/// Creates currentSave when it is missing. Path and saveIndex are left as they were.
	/// </summary>
	public void HereToSave()
	{
		if(currentSave == null)
			currentSave = new save();
		
		currentSave.hero = hero;
		currentSave.followers = followers;
		currentSave.seed = currentSeed;
	}
	
	public void SaveFile()
	{
		saveLoad.WriteXML(currentSave, currentSave.path);
	}
	
	public static void SaveGame()
	{
		inst.HereToSave();
		inst.SaveFile();
	}
	
	public static void LoadGame(int index)
	{
		inst.LoadFile(index);
		inst.SaveToHere();
		
		ToWorldMap();
	}
	
	public static void LoadDefault()
	{
		if(!saveLoad.Exists("defaultSave.xml"))
		{
			// The default save is seeded with the current millisecond, a value from 0 to 999.
			CreateDefaultSave((int) DateTime.Now.Millisecond);
		}
		
		inst.currentSave = saveLoad.ReadXML("defaultSave.xml");
		inst.SaveToHere();
	}
	
	public static void ToWorldMap()
	{
		inst.currentLoc = null;
		
		loadingScreen.LoadLevel(-1, "worldMap", 0, true, false);
	}
	
	public static mapLocationOLD CurrentLocation()
	{
		// Without an instance or a current location, a fresh location with seed 0 is returned.
		if(inst == null || inst.currentLoc == null)
		{
			mapLocationOLD temp = new mapLocationOLD();
			temp.seed = 0;
			return temp;
		}
		
		return(inst.currentLoc);
	}
	
	public void LoadFile(int index)
	{
		currentSave = saveLoad.ReadXML("save" + index + ".xml");
	}
	
	public static man GetHero()
	{
		// With no loaded save, the default save file is read from disk on each call.
		if(inst == null || inst.currentSave == null)
		{
			return saveLoad.ReadXML("defaultSave.xml").hero;
		}
		
		return(inst.hero);
	}
	
	public static man[] GetFollowers()
	{
		if(inst == null || inst.currentSave == null)
		{
			return saveLoad.ReadXML("defaultSave.xml").followers;
		}
		
		return(inst.followers);
	}
	
	
	public static bool IsPresent()
	{
		return(inst != null);
	}
	
	public static void GoToLocation(mapLocationOLD m)
	{
		if(inst != null)
		inst.currentLoc = m;
		
		if(m.inForest == true)
			loadingScreen.LoadLevel(-1, "battle02", 0, true, false);
		else
		{
			loadingScreen.LoadLevel(-1, "battle02", 0, true, false);
		}
	}
}
