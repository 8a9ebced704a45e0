/*
 * Shows a boss health bar on the UI camera. It stays hidden while loading, in cutscenes or during
 * preparation, then waits ttt seconds and f more frames. On its first visible frame it starts 400
 * below its bottom-left anchor, finds the unit to track and records its health as the maximum.
 * After that it slides to the anchor, fills the bars over about three seconds, and then shows
 * health at once in red while yellow drains toward it. It deactivates when the unit dies and
 * destroys itself when the unit is gone or inactive.
 */
using System;
using UnityEngine;

public class bossHealth : MonoBehaviour
{
	private Vector2 pivot;

	private bool b;

	public enemySpawner toTrack;

	public unit toTrackUnit;

	public SpawnsUnit toTrackSpawner;

	public newSpawner toTrackNewSpawner;

	private unit u;

	private float fullWidth = 140f;

	private int maxHealth;

	public GameObject activateOnceAwake;

	public SpriteRenderer red;

	public SpriteRenderer yellow;

	public SpriteRenderer black;

	public SpriteRenderer over;

	public SpriteRenderer under;

	private int prevHealth;

	private float rh;

	private float yh;

	/// <summary>
	/// After the timer, f counts 2, 1, 0 and then -1, so three more frames are skipped.
	/// </summary>
	private int f = 2;

	private bool buildingUp = true;

	private Vector2 mainPos;

	/// <summary>
	/// Each hidden frame resets this to 2, so the bar appears 2 s after the hiding conditions end.
	/// </summary>
	private float ttt = 1f;

	private void Start()
	{
		// The direct unit is taken here only when neither toTrack nor toTrackNewSpawner is set;
		// otherwise the unit is resolved on the first visible frame.
		if (this.toTrack == null && this.toTrackUnit != null && this.toTrackNewSpawner == null)
		{
			this.u = this.toTrackUnit;
		}
	}

	private void Update()
	{
		if (loadingScreen.isLoading || !spawnAllies.spawned || fgm.cutscene || preparationsMenu.preparing)
		{
			this.over.enabled = false;
			this.under.enabled = false;
			this.red.enabled = false;
			this.yellow.enabled = false;
			this.black.enabled = false;
			this.ttt = 2f;
			return;
		}
		if (this.u != null && this.u.Dead())
		{
			base.gameObject.SetActive(false);
			return;
		}
		if (this.ttt > 0f)
		{
			this.ttt -= Time.deltaTime;
			return;
		}
		if (manager.MenuOrCutscene())
		{
			return;
		}
		this.over.enabled = true;
		this.under.enabled = true;
		this.red.enabled = true;
		this.yellow.enabled = true;
		this.black.enabled = true;
		if (this.f >= 0)
		{
			this.f--;
			return;
		}
		if (this.b)
		{
			float timelineOffset = 0f;
			if (uiTimeline.inst.enabled)
			{
				timelineOffset += 20f;
			}
			// Eases toward the anchor at rate deltaTime × 10, lifted 20 while the timeline is
			// enabled.
			base.transform.position = Vector3.Lerp(base.transform.position, new Vector3(Mathf.Round(this.mainPos.x), Mathf.Round(this.mainPos.y + timelineOffset), base.transform.position.z), Time.deltaTime * 10f);
		}
		if (!this.b)
		{
			// The anchor is the UI camera's bottom-left corner plus (10,10). Starting 400 lower
			// makes the bar slide up into place.
			this.mainPos = uiCam.UICam().ScreenToWorldPoint(new Vector3(0f, 0f, 0f)) + new Vector3(10f, 10f, 0f);
			base.transform.position = new Vector3(Mathf.Round(this.mainPos.x), Mathf.Round(this.mainPos.y - 400f), base.transform.position.z);
			this.b = true;
			Vector2 activatePos = new Vector2(0f, 0f);
			this.pivot = new Vector2(10f, 8f);
			this.b = true;
			this.activateOnceAwake.SetActive(true);
			this.activateOnceAwake.transform.localPosition = tools.RoundVector(activatePos, 2f);
			// When toTrackUnit is null, the order of priority is toTrack, then toTrackNewSpawner,
			// then toTrackSpawner. maxHealth is fixed at the health the unit has at this moment.
			if (this.toTrackUnit == null && this.toTrack != null)
			{
				this.u = this.toTrack.spawned;
			}
			else if (this.toTrackUnit == null && this.toTrackNewSpawner != null)
			{
				this.u = this.toTrackNewSpawner.LastSpawned();
			}
			else if (this.toTrackUnit == null && this.toTrackSpawner != null)
			{
				this.u = this.toTrackSpawner.Spawned();
			}
			this.maxHealth = this.u.health;
			this.prevHealth = this.u.health;
		}
		if (this.u == null || this.u.gameObject == null || !this.u.gameObject.activeSelf)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (this.buildingUp)
		{
			// Build-up fills at maxHealth/3 per second, so 300 max health fills at 100 per second
			// and a full bar takes 3 s.
			this.rh += Time.deltaTime * ((float)this.maxHealth / 3f);
			this.yh = this.rh;
			if (this.rh >= (float)this.u.health)
			{
				this.rh = (float)this.u.health;
				this.yh = (float)this.u.health;
				this.buildingUp = false;
			}
		}
		else
		{
			this.rh = (float)this.u.health;
		}
		// A health change during build-up ends it and snaps both bars to the current health.
		if (this.prevHealth != this.u.health)
		{
			this.rh = (float)this.u.health;
			if (this.buildingUp)
			{
				this.rh = (float)this.u.health;
				this.yh = (float)this.u.health;
			}
			this.buildingUp = false;
		}
		if (this.yh != (float)this.u.health)
		{
			// Yellow lags at 10 health per second: a drop from 100 to 70 shows in red at once and
			// in yellow over 3 s.
			this.yh = tools.MoveFloatTowards(this.yh, (float)this.u.health, Time.deltaTime * 10f);
		}
		if (this.u.Dead())
		{
			return;
		}
		// Width is health as a fraction of maxHealth times 140, so 50 of 200 gives 35. Black is
		// one unit wider and one taller than yellow.
		this.red.transform.localScale = tools.RoundVector(new Vector2(this.rh / (float)this.maxHealth * this.fullWidth, 5f), 1f);
		this.yellow.transform.localScale = tools.RoundVector(new Vector2(this.yh / (float)this.maxHealth * this.fullWidth, 5f), 1f);
		this.black.transform.localScale = tools.RoundVector(new Vector2(this.yh / (float)this.maxHealth * this.fullWidth + 1f, 6f), 1f);
		// Each bar is placed at pivot plus its own scale, moved 3 down; black sits one unit deeper
		// in z than yellow.
		this.red.transform.localPosition = tools.RoundVector((Vector2)((Vector3)this.pivot + this.red.transform.localScale + new Vector3(0f, -3f, -1f)), -1f);
		this.yellow.transform.localPosition = tools.RoundVector((Vector2)((Vector3)this.pivot + this.yellow.transform.localScale + new Vector3(0f, -3f, 0f)), 1f);
		this.black.transform.localPosition = this.yellow.transform.localPosition + new Vector3(0f, 0f, 1f);
		// Stored last so that the next frame can detect a change in health.
		this.prevHealth = this.u.health;
	}
}
