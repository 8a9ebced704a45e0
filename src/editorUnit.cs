/*
 * challengeUnit holds the data for one placed unit: team, jobs, level, health, mob name, position
 * and validity. editorUnit is the scene object that shows one challengeUnit and lets the mouse
 * highlight, select, drag or delete it. Static fields share the mouse's world point for the frame
 * and which instance is highlighted, selected or being dragged. Update sets up on the first frame
 * and records a hover hit. LateUpdate acts on it, moves or snaps the object, and marks the unit
 * invalid when it overlaps an obstacle. Refresh draws either a mob sprite or a generated man for
 * the job.
 */
using System;
using UnityEngine;

public class challengeUnit
{
	public challengeUnit()
	{
	}

	/// <summary>
	/// The previous-jobs array is copied element by element so the copy does not share it;
	/// position, facing and invalid are not copied.
	/// </summary>
	public challengeUnit(challengeUnit cu)
	{
		this.team = cu.team;
		this.prevJobs = new fjob[cu.prevJobs.Length];
		for (int i = 0; i < this.prevJobs.Length; i++)
		{
			this.prevJobs[i] = cu.prevJobs[i];
		}
		this.currentJob = cu.currentJob;
		this.level = cu.level;
		this.health = cu.health;
		this.mobName = cu.mobName;
	}

	/// <summary>
	/// vitality is set after KickStart, so the result ends with the stored health, including the
	/// default −1. The prevJobs array is passed by reference.
	/// </summary>
	public man ToMan()
	{
		man result = new man();
		result.jobType = this.currentJob;
		result.previousJobs = this.prevJobs;
		result.level = this.level;
		result.mobName = this.mobName;
		result.GenerateRandom = true;
		result.KickStart();
		result.vitality = this.health;
		return result;
	}

	public int team;

	public bool invalid;

	public Vector2 position;

	public bool facingUp;

	public bool facingLeft;

	public fjob currentJob = fjob.Soldier;

	public fjob[] prevJobs = new fjob[0];

	public int level = 5;

	public int health = -1;

	public string mobName = string.Empty;
}

public class editorUnit : MonoBehaviour
{
	private void Awake()
	{
		this.mobDraw1 = this.drawer1.GetComponent<SpriteRenderer>();
		this.mobDraw2 = this.drawer2.GetComponent<SpriteRenderer>();
		this.lr = base.GetComponent<LineRenderer>();
		this.full = Color.white;
		this.faded = this.lr.startColor;
		this.col = base.GetComponent<Collider2D>();
	}

	/// <summary>
	/// Setup runs on the first Update, so a currentUnit assigned before then is kept and a default
	/// one is created otherwise.
	/// </summary>
	private void FirstUpdate()
	{
		if (this.currentUnit == null)
		{
			this.currentUnit = new challengeUnit();
		}
		this.Refresh();
		this.fu = false;
	}

	private void Update()
	{
		if (this.fu)
		{
			this.FirstUpdate();
		}
		// The first instance to update in a frame converts the mouse position once for all
		// instances; LateUpdate clears mpSet so the next frame recomputes it.
		if (!editorUnit.mpSet)
		{
			editorUnit.mp = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
			editorUnit.mpSet = true;
		}
		// When colliders overlap, the last instance to update claims the highlight.
		if (this.col.OverlapPoint(editorUnit.mp))
		{
			editorUnit.highlighting = this;
		}
	}

	private void LateUpdate()
	{
		// The data records the position from before this frame's drag or snap.
		this.currentUnit.position = base.transform.position;
		if (editorUnit.dragging == this)
		{
			// Example: if the mouse was at (10,5) and the unit at (8,4) when grabbed, the offset
			// is (2,1), and the unit follows the mouse at mp − (2,1); z is 0.01 × y.
			Vector2 dragPos = editorUnit.mp - editorUnit.dragDisplace;
			base.transform.position = new Vector3(dragPos.x, dragPos.y, 0.01f * dragPos.y);
			if (FInput.GetMouseButtonUp(0))
			{
				editorUnit.dragging = null;
			}
		}
		else
		{
			Vector2 point = base.transform.position;
			base.transform.position = tools.RoundVector(point, 0.01f * point.y);
		}
		// A left click outside this collider, and not over GUI, deselects this unit.
		if (!this.col.OverlapPoint(editorUnit.mp) && editorUnit.selected == this && FInput.GetMouseButtonDown(0) && !uiCam.overlapGUI)
		{
			editorUnit.selected = null;
		}
		if (editorUnit.highlighting == this)
		{
			this.lr.startColor = this.full;
			this.lr.endColor = this.full;
			if (FInput.GetMouseButtonDown(0))
			{
				editorUnit.selected = this;
				editorUnit.dragging = this;
				editorUnit.dragDisplace = editorUnit.mp - (Vector2)base.transform.position;
			}
			if (FInput.GetMouseButtonDown(1) && !uiCam.overlapGUI)
			{
				// A right click deletes the object, and the return skips the rest of this
				// LateUpdate.
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			// The highlight is cleared each frame, so Update has to detect the hover again.
			editorUnit.highlighting = null;
		}
		else
		{
			this.lr.startColor = this.faded;
			this.lr.endColor = this.faded;
		}
		editorUnit.mpSet = false;
		bool blocked = false;
		// Any obstacle-mask collider other than this one inside an 8×6 box centred on the unit
		// marks it invalid and shows noGo.
		foreach (Collider2D overlap in Physics2D.OverlapBoxAll(base.transform.position, new Vector2(8f, 6f), 0f, (int)abilityPrefabs.inst.obstHitboxMask))
		{
			if (!(overlap == this.col))
			{
				blocked = true;
				break;
			}
		}
		this.noGo.SetActive(blocked);
		this.currentUnit.invalid = blocked;
	}

	private void Refresh()
	{
		// A mob name is resolved through the special prefab's spawner to a sprite folder; if that
		// folder has no sprites, a deny sound plays, the name is cleared, and the unit falls back
		// to the job drawing.
		if (this.currentUnit.mobName != string.Empty)
		{
			Sprite[] mobSprites = Resources.LoadAll<Sprite>("mobs/" + this.GetMainMobName());
			if (mobSprites == null || mobSprites.Length == 0)
			{
				soundPlayer.PlayFromResources("sounds/deny", 1f, 1f);
				this.currentUnit.mobName = string.Empty;
				man jobMan = this.currentUnit.ToMan();
				this.drawer1.SetMan(jobMan);
				this.drawer2.SetMan(jobMan);
				this.mobDraw1.sprite = null;
				this.mobDraw2.sprite = null;
			}
			else
			{
				this.drawer1.SetMan(null);
				this.mobDraw1.sprite = mobSprites[0];
				this.drawer2.SetMan(null);
				this.mobDraw2.sprite = mobSprites[0];
			}
		}
		else
		{
			this.mobDraw1.sprite = null;
			this.drawer1.SetMan(this.currentUnit.ToMan());
			this.mobDraw2.sprite = null;
			this.drawer2.SetMan(this.currentUnit.ToMan());
		}
		this.htag.color = manager.GetTeamColor(this.currentUnit.team, true, false);
		// The second drawer is always shown at 25% opacity.
		this.drawer2.SetOpacity(0.25f);
	}

	private string GetMainMobName()
	{
		GameObject specialPrefab = Resources.Load<GameObject>("challenges/specials/" + this.currentUnit.mobName);
		newSpawner spawner = specialPrefab.GetComponent<newSpawner>();
		return spawner.mobStats.name;
	}

	public challengeUnit currentUnit;

	public manDrawer drawer1;

	public manDrawer drawer2;

	private SpriteRenderer mobDraw1;

	private SpriteRenderer mobDraw2;

	private LineRenderer lr;

	public SpriteRenderer htag;

	private Collider2D col;

	public GameObject noGo;

	private Color full;

	private Color faded;

	private bool fu = true;

	private static Vector2 mp;

	private static bool mpSet;

	public static editorUnit selected;

	public static editorUnit highlighting;

	public static editorUnit dragging;

	public static Vector2 dragDisplace;
}
