/*
 * Runs the challenge editor screen. On load it points the map switcher at the current challenge's
 * map and spawns a pin for each saved unit. Every frame it handles the save and save-and-play
 * buttons, places new units under the mouse, and recomputes whether the challenge is playable.
 * Units live as editorUnit children of this object, so saving and the playability check find them
 * by walking the children rather than keeping a separate list. The playable flag written in
 * LateUpdate decides whether the next Update shows the save-and-play button.
 */
using UnityEngine;

public class challengeEditor:MonoBehaviour
{
	public SpriteRenderer saveButton;
	public SpriteRenderer savePlay;
	Collider2D saveCollider;
	Collider2D savePlayCollider;

	public mapSwitcher switcher;

	/// <summary>
	/// Two-frame button sprites: index 0 is idle, and index 1 is shown while the mouse is over the
	/// button.
	/// </summary>
	Sprite[] saveFrames;
	Sprite[] savePlayFrames;

	public GameObject unitPin;

	public static challengeEditor inst;

	public GameObject cursor;
	public GameObject noGo;
	public GameObject unplayableNotifier;
	/// <summary>
	/// Set in Awake so that the first Update runs FirstUpdate once to place the buttons.
	/// </summary>
	bool fu = false;

	void Awake()
	{
		saveFrames = Resources.LoadAll<Sprite>("saveButton");
		savePlayFrames = Resources.LoadAll<Sprite>("saveAndPlay");
		switcher.nextMap = fgm.inst.currentChallenge.mapName;
		saveCollider = saveButton.GetComponent<Collider2D>();
		savePlayCollider = savePlay.GetComponent<Collider2D>();
		fu = true;
		inst = this;
	}

	void Start()
	{
		LoadChallenge(fgm.inst.currentChallenge);
	}

	/// <summary>
	/// Anchors both buttons to the bottom-left screen corner in UI-camera world space, with fixed
	/// world offsets rounded by tools.RoundVector.
	/// </summary>
	void FirstUpdate()
	{
		fu = false;
		Vector2 baseCoord = uiCam.UICam().ScreenToWorldPoint(new Vector3(0,0,0));
		saveButton.transform.position = tools.RoundVector(baseCoord + new Vector2(44,27),0f);
		savePlay.transform.position = tools.RoundVector(baseCoord + new Vector2(125,13),0f);
	}

	void Update()
	{
		if(fu)
			FirstUpdate();

		Vector2 mousePosition = uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition);
		if(saveCollider.OverlapPoint(mousePosition))
		{
			saveButton.sprite = saveFrames[1];
			if(FInput.GetMouseButtonDown(0))
			{
				SaveChallenge();
				StartCoroutine(tools.FlickerSprite(saveButton, false));
			}
		}
		else
		{
			saveButton.sprite = saveFrames[0];
		}

		// The save-and-play button is hidden while the challenge is unplayable, using the flag
		// from the previous frame's LateUpdate.
		savePlayCollider.gameObject.SetActive(!fgm.inst.currentChallenge.unplayable);
		if(savePlayCollider.OverlapPoint(mousePosition))
		{
			savePlay.sprite = savePlayFrames[1];
			if(FInput.GetMouseButtonDown(0))
			{
				SaveChallenge();
				StartCoroutine(tools.FlickerSprite(savePlay, false));
				// The challenge is saved before the scene load because the player scene reads its
				// data from fgm.inst.currentChallenge.
				loadingScreen.LoadLevel(-1, "challengePlayer");
				soundPlayer.PlayFromResources("sounds/equipWeapon", 1f, 1f);
				fgm.inst.returnToChallenge = true;
			}
		}
		else
		{
			savePlay.sprite = savePlayFrames[0];
		}
	}

	/// <summary>
	/// Set when a unit is placed, so the next LateUpdate takes the else branch, which hides the
	/// cursor and clears the flag.
	/// </summary>
	bool temphl = false;



	void LateUpdate()
	{	
		// The placement cursor appears only when no unit is highlighted or dragged and the mouse
		// is not over the GUI.
		if(!temphl && editorUnit.highlighting == null && editorUnit.dragging == null && !uiCam.overlapGUI)
		{
			cursor.SetActive(true);
			Vector2 v = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
			// Z is 0.01 times y, so y = 100 gives z = 1 and depth follows vertical position.
			Vector3 v3 = new Vector3(v.x, v.y, 0.01f * v.y);
			cursor.transform.position = v3;
			bool doNoGo = false;
			// Any obstacle-mask collider in an 8 by 6 box around the cursor, other than the
			// cursor's own collider, marks the spot as blocked.
			Collider2D[] hits = Physics2D.OverlapBoxAll(cursor.transform.position, new Vector2(8,6),0f,abilityPrefabs.inst.obstHitboxMask);
			foreach(Collider2D h in hits)
			{
				if(h == cursor.GetComponent<Collider2D>())
					continue;
				doNoGo = true;
				break;
			}
			noGo.SetActive(doNoGo);

			if(!noGo.activeSelf)
			{
				if(FInput.GetMouseButtonDown(0) && editorUnit.highlighting == null && editorUnit.dragging == null)
				{
					// The new unit takes the settings currently chosen in challengeUnitEditor and
					// starts out both dragged and highlighted at the mouse.
					challengeUnit cu = challengeUnitEditor.inst.Export();
					cu.position = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
					editorUnit e = SpawnUnit(cu);
					editorUnit.dragging = e;
					editorUnit.highlighting = e;
					temphl = true;
					// This is always zero, so the dragged unit has no offset from the mouse.
					editorUnit.dragDisplace = cu.position - cu.position;
				}
			}
		}
		else
		{
			cursor.SetActive(false);
			noGo.SetActive(false);
			temphl = false;
		}

		{
			
			// A team counts as missing until one of its units is found that is not invalid; teams
			// other than 0 and 1 are not counted.
			bool playerUnitsInvalid = true;
			bool enemyUnitsInvalid = true;
			{
				foreach(editorUnit e in GetComponentsInChildren<editorUnit>())
				{
					if(e.currentUnit.team == 0 && !e.currentUnit.invalid)
					{
						playerUnitsInvalid = false;
						continue;
					}
					if(e.currentUnit.team == 1 && !e.currentUnit.invalid)
					{
						enemyUnitsInvalid = false;
						continue;
					}

					if(!enemyUnitsInvalid && !playerUnitsInvalid)
						break;
				}
			}
			// For example, two valid player units and only invalid enemies leave enemyUnitsInvalid
			// true, so the challenge is unplayable.
			fgm.inst.currentChallenge.unplayable = enemyUnitsInvalid || playerUnitsInvalid;
			unplayableNotifier.SetActive(fgm.inst.currentChallenge.unplayable);
		}
	}

	/// <summary>
	/// Copies every child unit's data, the main camera position and the switcher's current map into
	/// the current challenge, then writes it under its challengeName.
	/// </summary>
	void SaveChallenge()
	{
		editorUnit[] euList = GetComponentsInChildren<editorUnit>();

		fgm.inst.currentChallenge.camPos = Camera.main.transform.position;

		// The unit array is rebuilt from scratch, so removed pins drop out and the order follows
		// the child order.
		fgm.inst.currentChallenge.allUnits = new challengeUnit[euList.Length];
		for(int i = 0; i < euList.Length; i++)
		{
			fgm.inst.currentChallenge.allUnits[i] = euList[i].currentUnit;
		}
		fgm.inst.currentChallenge.mapName = switcher.currentMap;

		flamChallengeLoader.Save(fgm.inst.currentChallenge, fgm.inst.currentChallenge.challengeName);
		soundPlayer.PlayFromResources("sounds/save1", 1f, 1f);
	}

	/// <summary>
	/// Sets the camera and the requested map, then spawns a pin for each saved unit; a challenge
	/// with no unit array stops after the map.
	/// </summary>
	public void LoadChallenge(flamChallenge fc)
	{
		camScript.inst.truePos = fc.camPos;
		switcher.nextMap = fc.mapName;
		if(fc.allUnits == null)
			return;

		foreach(challengeUnit cu in fc.allUnits)
		{
			SpawnUnit(cu);
		}
	}

	/// <summary>
	/// The pin is parented to this object, which is how SaveChallenge and the playability check
	/// find it later.
	/// </summary>
	public editorUnit SpawnUnit(challengeUnit cu)
	{
		GameObject unit = Instantiate(unitPin);
		unit.transform.parent = transform;
		unit.transform.position = cu.position;
		editorUnit EU = unit.GetComponent<editorUnit>();
		EU.currentUnit = cu;
		return EU;
	}

}
