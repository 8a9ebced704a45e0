/*
 * Runs the pre-battle deployment of the player's party. Awake makes one spawn point per party
 * member on a lattice around this object, plus a grid of faint dots inside the zone. Start records
 * the visited level and launches WaitForPreparation. That coroutine either spawns at once when the
 * map skips preparation, or lets the player drag drafted members' points inside the zone until
 * preparation ends and then spawns the draft. Spawned units and their men go into the static
 * followers lists, which Dead and AddToFollowers read and extend.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class spawnAllies : MonoBehaviour
{
	/// <summary>
	/// Transforms of the spawn points, indexed by party slot and parented to this object.
	/// </summary>
	private Transform[] points;

	/// <summary>
	/// One point per party slot; CheckMen and SpawnDraft rely on index i here matching
	/// fgm.GetParty()[i].
	/// </summary>
	private preparations_spawnPoint[] spawns;

	public bool facingLeft;

	public flamChar[] defaultChars;

	/// <summary>
	/// Filled in step with followersUnits by the spawn methods, but AddToFollowers(man) adds only
	/// here, so the two lists can differ in length.
	/// </summary>
	public static List<man> followers;

	public static List<unit> followersUnits;

	public static spawnAllies inst;

	public flamChar[] addTheseCharacters;

	public bool facingUp = true;

	public int defaultLevel = 10;

	/// <summary>
	/// The spawn point nearest the mouse during preparation, or null; LateUpdate fades the grid in
	/// while it is being dragged.
	/// </summary>
	private preparations_spawnPoint hl;

	public bool overrideSpawns;

	public flamChar[] overrideSpawnCharacters;

	public float zoneRadius = 64f;

	private radialReticle rr;

	private GameObject gridObject;

	private int numBlips;

	private float gridAlpha;

	private SpriteRenderer[] gridBlips;

	public static bool spawned;

	public bool addNewAllies = true;

	/// <summary>
	/// Set to 5, or 20 on boss maps, in Awake, then lowered to the party size in Start if the party
	/// is smaller.
	/// </summary>
	private int numAlliesAllowed = 5;

	/// <summary>
	/// Returns 7 on boss maps and 5 otherwise, without reading the numAlliesAllowed field.
	/// </summary>
	public int NumAlliesAllowed()
	{
		if (mapInfo.inst.isBoss)
		{
			return 7;
		}
		return 5;
	}

	/// <summary>
	/// Static, null-safe access to the highlighted point; returns null before any instance has
	/// woken or while nothing is highlighted.
	/// </summary>
	public static preparations_spawnPoint Highlighting()
	{
		if (inst == null)
		{
			return null;
		}
		if (inst.hl == null)
		{
			return null;
		}
		return inst.hl;
	}

	private Vector2 V(float x, float y)
	{
		return new Vector2(x, y);
	}

	private void Awake()
	{
		// The cap is set before anything else reads it; SpawnFromSave and the post-spawn cleanup
		// both use it.
		numAlliesAllowed = 5;
		if (mapInfo.inst.isBoss)
		{
			numAlliesAllowed = 20;
		}
		addTheseCharacters = new flamChar[0];
		// spawned and inst are static, so each new instance resets them for its level.
		spawned = false;
		base.transform.position = tools.RoundVector(base.transform.position);
		base.gameObject.layer = 13;
		inst = this;
		rr = GetComponent<radialReticle>();
		rr.numDots = 20;
		rr.AssignDotHolder();
		rr.dotHolder.SetActive(value: false);
		foreach (Transform child in base.transform)
		{
			if (child != base.transform)
			{
				child.gameObject.SetActive(value: false);
			}
		}
		MakeGrid();
		fgm.GetParty();
		// Default characters missing from the caravan are added here, before the spawn arrays are
		// sized from fgm.GetParty().
		CheckForMissingCharacters();
		points = new Transform[fgm.GetParty().Length];
		spawns = new preparations_spawnPoint[fgm.GetParty().Length];
		// Offsets on a 16-unit lattice around the centre, nearest first; a party over 13 reuses
		// them from the start.
		Vector2[] offsets = new Vector2[13]
		{
			V(0f, 0f),
			V(16f, 0f),
			V(-16f, 0f),
			V(0f, 16f),
			V(0f, -16f),
			V(16f, 16f),
			V(-16f, 16f),
			V(-16f, -16f),
			V(16f, -16f),
			V(32f, 0f),
			V(-32f, 0f),
			V(0f, 32f),
			V(0f, -32f)
		};
		for (int i = 0; i < fgm.GetParty().Length; i++)
		{
			if (i >= fgm.GetParty().Length || spawns[i] != null)
			{
				continue;
			}
			spawns[i] = (UnityEngine.Object.Instantiate(Resources.Load("allySpawnPoint")) as GameObject).GetComponent<preparations_spawnPoint>();
			spawns[i].transform.position = base.transform.position;
			// The modulo wraps past the table: slot 14 takes 14 % 13 = 1, the (16, 0) offset, and
			// so shares a spot with slot 1.
			Vector3 spot = base.transform.position + (Vector3)offsets[i % offsets.Length];
			RaycastHit2D wallHit = Physics2D.Linecast(base.transform.position, spot, fgm.GetResourcesAbilityPrefabs().fullObstMask);
			// If a wall lies between the centre and the spot, the point is pulled back 4 units
			// from the hit toward the centre. For a wall hit 10 units to the right, the point
			// lands 6 units to the right.
			if (wallHit.collider != null)
			{
				spot = wallHit.point + ((Vector2)base.transform.position - wallHit.point).normalized * 4f;
			}
			spawns[i].transform.position = spot;
			spawns[i].initialSpot = spot;
			points[i] = spawns[i].transform;
			// Parenting keeps the points in place relative to this object if it moves.
			points[i].transform.parent = base.transform;
		}
	}

	/// <summary>
	/// Lays dots every 4 units over a 128 by 128 square centred here. Only dots within 64.2 of the
	/// centre with no obstacle within 2 units are kept, which is about 810 of the 1089 positions
	/// and within the 1024 slots. The 64 radius is fixed and does not follow zoneRadius.
	/// </summary>
	private void MakeGrid()
	{
		gridObject = new GameObject("gridObject");
		gridObject.transform.parent = base.transform;
		gridObject.transform.localPosition = new Vector3(0f, 0f, 15f);
		gridBlips = new SpriteRenderer[1024];
		numBlips = 0;
		Sprite sprite = Resources.Load<Sprite>("2blip");
		for (float x = 0f; x <= 128f; x += 4f)
		{
			for (float y = 0f; y <= 128f; y += 4f)
			{
				Vector3 blipPos = gridObject.transform.position + new Vector3(x - 64f, y - 64f, 0f);
				float distance = Vector2.Distance(blipPos, base.transform.position);
				if (!(distance > 64.2f))
				{
					Collider2D obstacle = Physics2D.OverlapCircle(blipPos, 2f, abilityPrefabs.inst.obstMask);
					if (!(obstacle != null))
					{
						SpriteRenderer blip = new GameObject("blip").AddComponent<SpriteRenderer>();
						gridBlips[numBlips] = blip;
						numBlips++;
						// Dots start invisible; LateUpdate raises their alpha.
						tools.SetAlpha(blip, 0f);
						blip.sprite = sprite;
						blip.transform.parent = gridObject.transform;
						blip.transform.position = blipPos;
					}
				}
			}
		}
	}

	/// <summary>
	/// While a point is dragged, alpha rises at 2 per second to its 0.25 cap, which it reaches in
	/// 0.125 s. Otherwise it falls at the same rate to 0.
	/// </summary>
	private void LateUpdate()
	{
		if (hl != null && hl.dragging)
		{
			gridAlpha += Time.deltaTime * 2f;
		}
		else
		{
			gridAlpha -= Time.deltaTime * 2f;
		}
		if (gridAlpha < 0f)
		{
			gridAlpha = 0f;
		}
		if (gridAlpha > 0.25f)
		{
			gridAlpha = 0.25f;
		}
		for (int i = 0; i < numBlips; i++)
		{
			tools.SetAlpha(gridBlips[i], gridAlpha);
		}
	}

	private void Start()
	{
		// Facing set in the inspector is overridden here, so every spawn faces down and right.
		facingUp = false;
		facingLeft = false;
		string sceneName = SceneManager.GetActiveScene().name;
		// A scene whose name ends in "Peaceful" is stored under its name without that word, so
		// both variants share one record.
		sceneName = sceneName.Replace("Peaceful", string.Empty);
		fgm.currentlyVisiting = sceneName;
		if (gameSave.GetLevelCallString(sceneName) == null)
		{
			gameSave.SetLevelCallString(sceneName, SceneManager.GetActiveScene().name);
		}
		if (fgm.GetParty().Length < numAlliesAllowed)
		{
			numAlliesAllowed = fgm.GetParty().Length;
			for (int i = numAlliesAllowed; i < spawns.Length; i++)
			{
				if (spawns[i] != null)
				{
					spawns[i].gameObject.SetActive(value: false);
				}
			}
		}
		if (GetComponent<radialReticle>() != null)
		{
			GetComponent<radialReticle>().radius = zoneRadius;
		}
		StartCoroutine(WaitForPreparation());
	}

	private void CheckForMissingCharacters()
	{
		for (int i = 0; i < defaultChars.Length; i++)
		{
			if (!fgm.GetCaravan().HasPartyMember(defaultChars[i]))
			{
				man missing = new man();
				missing.level = defaultLevel;
				missing.noName = true;
				missing.GenerateRandom = true;
				missing.currentCharacter = defaultChars[i];
				missing.KickStart();
				fgm.GetCaravan().AddPartyMember(missing);
			}
		}
	}

	/// <summary>
	/// The first yield defers all of this by one frame.
	/// </summary>
	private IEnumerator WaitForPreparation()
	{
		yield return true;
		if (mapInfo.inst.skipPreparation)
		{
			if (overrideSpawns)
			{
				SpawnFromOverride();
			}
			else
			{
				SpawnFromSave();
			}
		}
		else
		{
			// While a loading screen or cutscene is up, the points are still kept in sync with the
			// draft each frame.
			while (loadingScreen.LoadingScreenStillUp() || fgm.cutscene)
			{
				CheckMen();
				yield return true;
			}
			yield return true;
			int levelToHighlightI = -1;
			rr.dotHolder.SetActive(value: true);
			// Each frame of the preparation loop snaps, clamps and highlights the points. A click
			// then starts a drag that runs as an inner loop until the button is released.
			while (preparationsMenu.preparing)
			{
				yield return true;
				CheckMen();
				if (manager.MenuOrCutscene())
				{
					continue;
				}
				Vector2 mp = camScript.GetMousePos();
				hl = null;
				float nearest = 10000f;
				// The loop stops at the first null point. An active point farther than zoneRadius
				// from the centre is moved to zoneRadius - 1 along the same line; with radius 64,
				// a point 70 out goes to 63. The nearest point within 8 units of the mouse becomes
				// hl.
				for (int i = 0; i < spawns.Length && i < spawns.Length && !(spawns[i] == null); i++)
				{
					if (spawns[i].gameObject.activeSelf)
					{
						spawns[i].MoveTo(tools.RoundVector(spawns[i].transform.position));
						spawns[i].hl.enabled = false;
						spawns[i].sel.enabled = false;
						Vector3 fromCentre = spawns[i].transform.position - base.transform.position;
						if (fromCentre.magnitude > zoneRadius)
						{
							spawns[i].MoveTo(base.transform.position + (spawns[i].transform.position - base.transform.position).normalized * (zoneRadius - 1f));
						}
						float distance = (mp - (Vector2)spawns[i].transform.position).magnitude;
						if (distance < 8f && distance < nearest)
						{
							nearest = distance;
							hl = spawns[i];
							levelToHighlightI = i;
						}
					}
				}
				// A menu, cutscene, camera pan or pointer over the GUI cancels the highlight, so
				// no drag can start then.
				if (fgm.CutsceneOrMenu())
				{
					hl = null;
				}
				if (camScript.inst.panning)
				{
					hl = null;
				}
				if (uiCam.overlapGUI)
				{
					hl = null;
				}
				if (hl != null)
				{
					hl.hl.enabled = true;
					if (FInput.GetMouseButtonDown(0))
					{
						if (levelToHighlightI != -1)
						{
							partyMenu.inst.SetCurrentlySelected(levelToHighlightI);
						}
						hl.hl.enabled = false;
						hl.sel.enabled = true;
						hl.dragging = true;
						// The grab offset keeps the point from jumping to the cursor when the drag
						// starts.
						Vector2 off = (Vector2)hl.transform.position - mp;
						while (FInput.GetMouseButtonDown(0) || FInput.GetMouseButton(0))
						{
							yield return true;
							for (int j = 0; j < spawns.Length; j++)
							{
								// During the drag the dragged point ignores collisions with every
								// other point so it can pass through them. The loop after the drag
								// turns these collisions back on.
								Physics2D.IgnoreCollision(hl.col, spawns[j].col);
							}
							mp = camScript.GetMousePos();
							// The target is clamped the same way as in the snapping loop: anything
							// outside the zone is moved to zoneRadius - 1 from the centre.
							if ((mp + off - (Vector2)base.transform.position).magnitude < zoneRadius)
							{
								hl.MoveTo(mp + off);
							}
							else
							{
								hl.MoveTo((Vector2)base.transform.position + (mp + off - (Vector2)base.transform.position).normalized * (zoneRadius - 1f));
							}
							CheckMen();
						}
						for (int k = 0; k < spawns.Length; k++)
						{
							Physics2D.IgnoreCollision(hl.col, spawns[k].col, ignore: false);
						}
						hl.hl.enabled = false;
						hl.sel.enabled = false;
						hl.dragging = false;
					}
					if (FInput.GetMouseButtonDown(1))
					{
						// Right-click returns the point to the spot Awake chose, setting the
						// transform directly rather than through MoveTo.
						hl.transform.position = hl.initialSpot;
					}
				}
			}
			yield return true;
			yield return true;
			// The draft is spawned only after preparation ends and two more frames have passed.
			yield return StartCoroutine(SpawnDraft());
			// Hides the first numAlliesAllowed points and detaches their particle systems so those
			// outlive the hidden point; it stops at the first missing point.
			for (int l = 0; l < numAlliesAllowed; l++)
			{
				if (spawns.Length > l && !(spawns[l] == null))
				{
					spawns[l].spawnPs.transform.parent = null;
					spawns[l].gameObject.SetActive(value: false);
					continue;
				}
				break;
			}
			// Zero scale hides this object and its children, including the dot grid.
			base.transform.localScale = Vector3.zero;
			rr.dotHolder.SetActive(value: false);
		}
	}

	public preparations_spawnPoint Highlightng()
	{
		return hl;
	}

	public static preparations_spawnPoint StaticHighlighting()
	{
		if (inst == null)
		{
			return null;
		}
		return inst.Highlightng();
	}

	/// <summary>
	/// Matches spawn point i to party menu character i. A drafted character shows the point and
	/// passes it party member i's man; an undrafted one hides it. It returns early if there is no
	/// draft or no menu characters, and stops at the first missing point.
	/// </summary>
	private void CheckMen()
	{
		partyMember[] draft = preparationsMenu.GetDraft();
		if (draft == null)
		{
			return;
		}
		if ((partyMenu.inst == null || partyMenu.inst.Chars() == null))
		{
			return;
		}
		for (int i = 0; i < partyMenu.inst.Chars().Length; i++)
		{
			if (i >= spawns.Length || spawns[i] == null)
			{
				break;
			}
			partyMenuChar menuChar = partyMenu.inst.Chars()[i];
			if (menuChar.drafted)
			{
				spawns[i].gameObject.SetActive(value: true);
				spawns[i].CheckMan(fgm.GetParty()[i].ToMan());
			}
			else
			{
				spawns[i].gameObject.SetActive(value: false);
			}
		}
	}

	private void DoStart()
	{
		if (fgm.inst == null || fgm.inst.currentSave == null || addNewAllies)
		{
			SpawnDefaults();
		}
		else
		{
			SpawnFromSave();
		}
	}

	private void SpawnDefaults()
	{
		spawned = true;
		followers = new List<man>();
		followersUnits = new List<unit>();
		for (int i = 0; i < defaultChars.Length; i++)
		{
			points[i].transform.position = tools.RoundVector(points[i].transform.position, points[i].transform.position.z);
			unit ally = alliesPresent.SpawnAlly(defaultChars[i], points[i].position, defaultLevel, facingUp, facingLeft);
			followersUnits.Add(ally);
			followers.Add(ally.repMan);
		}
	}

	/// <summary>
	/// Spawns one unit per active point in slot order, 1 unit below the point, so followersUnits is
	/// in spawn order rather than party-slot order. It then hides every point and waits a frame
	/// before refreshing the friendly list.
	/// </summary>
	private IEnumerator SpawnDraft()
	{
		spawned = true;
		preparationsMenu.GetDraft();
		preparationsMenu.inst.pm.GetNumChosen();
		followers = new List<man>();
		followersUnits = new List<unit>();
		for (int i = 0; i < spawns.Length; i++)
		{
			if (spawns.Length <= i || spawns[i] == null)
			{
				break;
			}
			if (spawns[i].gameObject.activeSelf)
			{
				spawns[i].spawnPs.transform.parent = null;
				spawns[i].gameObject.SetActive(value: false);
				// toSpawnTo is detached before the point is hidden, so the object handed to
				// SpawnPartyMember stays in the scene.
				spawns[i].toSpawnTo.transform.parent = null;
				unit p = alliesPresent.SpawnPartyMember(fgm.GetParty()[i], spawns[i].transform.position + new Vector3(0f, -1f, 0f), facingUp, facingLeft, spawns[i].toSpawnTo);
				StartCoroutine(Jumpppp(p));
				followersUnits.Add(p);
				followers.Add(p.repMan);
				spawns[i].toSpawnTo.gameObject.SetActive(value: true);
			}
		}
		for (int i = 0; i < spawns.Length; i++)
		{
			spawns[i].gameObject.SetActive(value: false);
		}
		yield return 1;
		player.UpdateFriendlies();
	}

	/// <summary>
	/// The wait of one frame plus 0 to 0.1 seconds staggers the jumps. The knock-up velocity falls
	/// between 50 and 80.
	/// </summary>
	private IEnumerator Jumpppp(unit u)
	{
		yield return 1;
		yield return new WaitForSeconds(Random.Range(0f, 0.1f));
		u.SetKnockUpVelocity(50f + Random.Range(0f, 30f));
	}

	/// <summary>
	/// Spawns saved party members in order at the lattice points, up to the number of points and
	/// numAlliesAllowed. It stops at the first null point.
	/// </summary>
	private void SpawnFromSave()
	{
		partyMember[] party = fgm.inst.currentSave.saveCaravan.party;
		followers = new List<man>();
		followersUnits = new List<unit>();
		for (int k = 0; k < party.Length; k++)
		{
			if (k >= points.Length || points[k] == null || k >= numAlliesAllowed)
			{
				break;
			}
			unit u = alliesPresent.SpawnPartyMember(party[k], points[k].transform.position, facingUp, facingLeft);
			followers.Add(u.repMan);
			followersUnits.Add(u);
		}
		for (int l = 0; l < spawns.Length; l++)
		{
			spawns[l].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Spawns each override character at the spawn point with the same index, so it needs at least
	/// as many spawn points as override characters.
	/// </summary>
	private void SpawnFromOverride()
	{
		followers = new List<man>();
		followersUnits = new List<unit>();
		for (int i = 0; i < overrideSpawnCharacters.Length; i++)
		{
			followersUnits.Add(alliesPresent.SpawnPartyMember(fgm.GetCaravan().CallPartyMember(overrideSpawnCharacters[i]), spawns[i].transform.position, facingUp, facingLeft));
			followers.Add(followersUnits[i].repMan);
		}
		for (int j = 0; j < spawns.Length; j++)
		{
			spawns[j].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// i indexes followersUnits in the order the units were added. An index past the end or a null
	/// entry counts as not dead.
	/// </summary>
	public bool Dead(int i)
	{
		if (i >= followersUnits.Count)
		{
			return false;
		}
		if (followersUnits[i] == null)
		{
			return false;
		}
		return followersUnits[i].dead;
	}

	public void AddToFollowers(unit u)
	{
		followers.Add(u.repMan);
		followersUnits.Add(u);
	}

	public void AddToFollowers(man m)
	{
		Debug.LogWarning("Let's not use this, because we need to keep track of units.");
		followers.Add(m);
	}

	/// <summary>
	/// Needs inst to be set; the ally is recorded in both follower lists.
	/// </summary>
	public static unit SpawnAlly(flamChar fc, Vector2 point, int level = 15, bool facingUp = true, bool facingLeft = false, bool addToList = true)
	{
		unit ally = alliesPresent.SpawnAlly(fc, point, level, facingUp, facingLeft, addToList);
		inst.AddToFollowers(ally);
		return ally;
	}
}
