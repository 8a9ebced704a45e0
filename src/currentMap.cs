/*
 * Holds world-map progress. locationState records one location's discovery, status and enemy
 * state, and mapState wraps an array of them. currentMap is the scene singleton whose allLocations
 * array lines up by index with states. Start takes states from fgm's current save, or from the
 * newGameValues prefab when no fgm exists, and places the avatar on the saved or first location.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class mapState
{
	public locationState[] states;
	
	public mapState() {}
	
	/// <summary>
	/// Indices outside the array are ignored.
	/// </summary>
	public void Implement(int i, locationState ls)
	{
		if(i < states.Length && i >= 0)
			states[i] = ls;
	}
}

[System.Serializable]
public class locationState
{
	public enum locationStatus { None, Objective, Peaceful, PeacefulObjective }
	
	public bool discovered;
	public locationStatus currentStatus;
	
	public int enemyState = -1;
	
	public string tagOverride = string.Empty;
	
	public locationState() { }
	
	/// <summary>
	/// tagOverride is not part of the comparison.
	/// </summary>
	public bool IsEqualTo(locationState ls)
	{
		return(discovered == ls.discovered && enemyState == ls.enemyState && currentStatus == ls.currentStatus);
	}
}

public class currentMap : MonoBehaviour 
{
	public static currentMap inst;
	
	public AudioClip goSound;
	
	int ind;
	
	public mapLocation[] allLocations;
	
	public locationState[] states;
	
	worldMapAvatar avatar;
	
	public SpriteRenderer goButton, goButtonOn;
	float a = 0;
	
	Sprite[] gbSprites;
	
	bool going;
	
	void Awake()
	{
		inst = this;
	}
	
	void Start()
	{
		gbSprites = Resources.LoadAll<Sprite>("worldmap/goButton");
		
		avatar = worldMapAvatar.inst;
		
		ind = 0;
		
		if(fgm.inst != null)
			ind = fgm.inst.currentSave.playerLocation;
		
		GameObject def = Resources.Load("worldmap/newGameValues") as GameObject;
		
		if(fgm.inst == null)
		{
			states = def.GetComponent<newGameMap>().newGameMapState.states;
			avatar.host = allLocations[0];
			avatar.SetStart(allLocations[0]);
			
			Debug.Log("No FGM to reference, can't see current save.");
		}
		else
		{
			states = fgm.inst.currentSave.forestState.states;
			avatar.host = allLocations[fgm.inst.currentSave.playerLocation];
			avatar.SetStart(allLocations[fgm.inst.currentSave.playerLocation]);
		}
		
		
		// states must be at least as long as allLocations, since both are walked by the same
		// index.
		for(int i = 0; i < allLocations.Length; ++i)
			SetLocationState(allLocations[i], states[i]);
	}
	
	void Update()
	{
		if(fgm.cutscene == true) return;
		
		
		// Holding Win and pressing Alt calls UnlockNext.
		if(FInput.GetButton("Win") && FInput.GetButtonDown("Alt"))
			UnlockNext();
		
		// The go button is hidden whenever the avatar is moving.
		if(!avatar.still) goButton.GetComponent<Renderer>().enabled = false;
	}
	
	
	public locationState GetState(worldMapNode ml)
	{
		// Returns null for a node that is not a mapLocation or is not in allLocations.
		if(!(ml is mapLocation)) return null;
		
		for(int i = 0; i < allLocations.Length; ++i)
		{
			if(allLocations[i] == ml) return states[i];
		}
		
		return null;
	}
	
	public int GetLocationIndex(mapLocation ml)
	{
		for(int i = 0; i < allLocations.Length; ++i)
		{
			if(allLocations[i] == ml) return i;
		}
		
		return -1;
	}
	
	IEnumerator Flicker(GameObject g)
	{
		// Toggles g on a 0.15 s cycle: active for about 0.08 s, then inactive once t drops below
		// 0.07, until t passes zero and resets.
		float t = 0.15f;
		
		while(true)
		{
			t -= Time.deltaTime;
			
			if(t < 0.07f)
				g.gameObject.SetActive(false);
			else
				g.gameObject.SetActive(true);
			
			if(t < 0)
				t = 0.15f;
			
			yield return true;
		}
	}
	
	public void SetLocationState(mapLocation ml, locationState ls)
	{
		return;
	}
	
	void UnlockEverything()
	{
		mapLocation.UnlockEverything();
		
	}
	
	public void Refresh()
	{
		for(int i = 0; i < allLocations.Length; ++i)
			SetLocationState(allLocations[i], states[i]);
	}
	
	void UnlockNext() // for sneaky people
	{
		
	}
}
