/*
 * Lets the editor pick the challenge's map and music with wrap-around increment and decrement
 * buttons, and writes both choices into the current challenge every LateUpdate. Start finds the
 * starting indices by case-insensitive name match, falling back to index 0. LateUpdate compares
 * against prevMusic and prevMap, so the old track is stopped and the new one played, or the
 * switcher is sent to the new map, only when the selection changes.
 */
using UnityEngine;

public class challengeSettings:MonoBehaviour
{
	public TextMesh mapName;
	public TextMesh musicName;
	public menuButton mapIncrement;
	public menuButton mapDecrement;
	public menuButton musicIncrement;
	public menuButton musicDecrement;
	int musicIndex = 0;
	int mapIndex = 0;
	public GameObject [] musics;

	public mapSwitcher switcher;

	public string [] maps;
	/// <summary>
	/// A value of -1 means nothing has been applied yet, so the first LateUpdate always starts the
	/// music and requests the map.
	/// </summary>
	int prevMusic = -1;
	int prevMap = -1;

	void Start()
	{
		fu = true;
		flamChallenge c = fgm.inst.currentChallenge;
		maps = switcher.GetMapStrings();
		mapIndex = 0;
		for(int i = 0; i < maps.Length; i++)
		{
			if(c.mapName.ToLower() == maps[i].ToLower())
			{
				mapIndex = i;
				break;
			}
		}
		if(c.musicName != null)
		{
			for(int i = 0; i < musics.Length; i++)
			{
				if(c.musicName.ToLower() == musics[i].name.ToLower())
				{	
					musicIndex = i;
					break;
				}
			}
		}
	}

	bool fu = false;
	void FirstUpdate()
	{
		fu = false;
		// Pins this panel to the top-right screen corner in UI-camera world space.
		Vector3 baseCoord = uiCam.UICam().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		transform.position = new Vector3(baseCoord.x, baseCoord.y, 0f);
	}


	void Update()
	{	
		if(fu)
			FirstUpdate();

		if(mapIncrement.ClickOn())
		{
			// The index wraps around: with 3 maps, index 2 increments to 0, and 0 decrements to 2.
			mapIndex ++ ;
			if(mapIndex >= maps.Length)
			{
				mapIndex = 0;
			}
		}
		if(mapDecrement.ClickOn())
		{
			mapIndex -- ;
			if(mapIndex < 0)
			{
				mapIndex = maps.Length - 1;
			}
		}
		if(musicIncrement.ClickOn())
		{
			musicIndex ++ ;
			if(musicIndex >= musics.Length)
			{
				musicIndex = 0;
			}
		}
		if(musicDecrement.ClickOn())
		{
			musicIndex -- ;
			if(musicIndex < 0)
			{
				musicIndex = musics.Length - 1;
			}
		}

		mapName.text = maps[mapIndex];
		musicName.text = musics[musicIndex].gameObject.name;


	}

	void LateUpdate()
	{
		flamChallenge c = fgm.inst.currentChallenge;
		c.mapName = maps[mapIndex];
		c.musicName = musics[musicIndex].name;

		if(prevMusic != musicIndex)
		{
			if(prevMusic >=0)
			{
				musics[prevMusic].GetComponent<musicPlayer>().Stop();
				musics[prevMusic].gameObject.SetActive(false);
			}
			prevMusic = musicIndex;
			musics[musicIndex].gameObject.SetActive(true);
			musics[musicIndex].GetComponent<musicPlayer>().Play();
		}

		if(prevMap != mapIndex)
		{
			switcher.nextMap = maps[mapIndex];
			prevMap = mapIndex;

		}
	}


}
