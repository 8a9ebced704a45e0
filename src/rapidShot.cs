/*
 * Fires a burst of arrows from a bow drawn on the unit. AimUpdate follows the mouse, turns the bow
 * sprite and places a reticle where the aim line meets an obstacle, and a click outside the GUI
 * stores the direction and ends aiming. StartAbility loads the shot count and calls StartFire,
 * which sets the direction and restarts the timer. ActUpdate counts that timer down and calls
 * Fire, which spawns one arrow and calls StartFire again until the count runs out. Reset must run
 * before aiming or acting, since it fetches and parents the sprite renderer the other methods use.
 */
using UnityEngine;

[System.Serializable]
public class rapidShot : ability
{
	bool pressing = false;
	SpriteRenderer sr;
	/// <summary>
	/// Seconds left before the next shot, or before finishing once alreadyFired is set; StartFire
	/// reloads it from fullTimer.
	/// </summary>
	float timer = 1;
	/// <summary>
	/// Reset sets this to 0.2, so with five shots the arrows leave about 0.2 s apart, the first one
	/// 0.2 s after StartAbility.
	/// </summary>
	float fullTimer = 1;
	/// <summary>
	/// Arrow speed; it is also the divisor for lead time in StartFire and, with arrowTimer, gives
	/// the AI range of 600 * 5 = 3000.
	/// </summary>
	float arrowVelocity = 600f;
	float arrowTimer = 5;
	public Vector2 direction = Vector2.one;
	bool alreadyFired;
	/// <summary>
	/// Offset added to the unit position where arrows spawn and where the aim linecast starts.
	/// </summary>
	Vector2 origin = new Vector2(0, 6);
	int numShots;
	int totalShots = 5;

	public rapidShot()
	{
		code = 5;
		totalCooldown = 3;
		autoRadius = 64;
		name = "Rapid Shot";
		description = "Unit fires an " +
			"\narrow in one" +
			"\ndirection.";
	}

	public override void Reset() {
		alreadyFired = false;
		if (sr == null) {
			// The renderer is fetched only once, but every Reset still reparents it below.
			sr = spriteRef.GetSpriteObject("rapidShotSR").GetComponent<SpriteRenderer>();
			sr.transform.position = parent.transform.position + new Vector3(0,8,0);
		}
		if (parent.drawer.drawBody != null) {
			sr.transform.parent = parent.drawer.drawBody;
		}
		else {
			sr.transform.parent = parent.transform; 
		}
		sr.sprite = null;

		code = 5;
		totalCooldown = 3;
		autoRadius = 64;
		name = "Rapid Shot";
		// Half the owner's strength rounded up, e.g. strength 5 gives 3 per arrow.
		damage = Mathf.CeilToInt(GetParentMan().strength / 2f);
		fullTimer = 0.2f;
		description = "Unit fires an " +
			"\narrow in one" +
			"\ndirection.";
	}

	public override void AimUpdate()
	{
		SetWeaponSprite(null);
		Vector2 target = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(target-parent.truePos), false);
			
		SetReticle(0);
		// Aim is only processed when the mouse is away from the unit, so the normalized direction
		// is defined.
		if (Vector2.Distance(target, parent.truePos) > 0)
		{ 
			float range = 2000;
			if (reticle != null)
			{ 
				// The reticle goes 2000 units along the aim line, pulled back to the first
				// obstacle hit by a linecast from the bow origin.
				Vector2 pos = parent.truePos + ((target - parent.truePos).normalized * range);
				RaycastHit2D hit = Physics2D.Linecast((parent.truePos+origin), pos, abilityPrefabs.inst.justObstMask);
				if (hit.collider != null) {
					pos = hit.point;
				}
				reticle.transform.position = tools.RoundVector(pos);
			}

			if (unit.mouseClick && !uiCam.overlapGUI) {
				pressing = true;
			}
			if (unit.mouseClick && !uiCam.overlapGUI && pressing)
			{
				direction = (target - parent.truePos).normalized;
				if (reticle != null)
				{
					// Moving the reticle far off screen hides it once aiming is done.
					reticle.transform.position = new Vector3(-10000, 0, 0);
				}
				ResetWeaponSprite();
				
				FinishAiming();
				sr.sprite = null;
				pressing = false;
			}
			else if (unit.mouseClick)
			{
				pressing = false;
			}
		}
		else
		{
			if (reticle != null)
			{
				reticle.transform.position = new Vector3(-10000, 0, 0);
			}
		}
		// The bow gets local z 1 when aiming upward and -1 otherwise, matching the facingUp flag
		// set beside it.
		if (target.y > parent.truePos.y) {
			sr.transform.localPosition = new Vector3(0, -1, 1f);
			parent.facingUp = true;
		} else {
			sr.transform.localPosition = new Vector3(0, -1, -1f);
			parent.facingUp = false;
		}
	}

	public override void ActUpdate()
	{

		if (!alreadyFired) {
			// When the timer drops below zero Fire runs, and StartFire inside it reloads the timer
			// for the next shot.
			timer -= unit.fdt();
			if (timer < 0f) {
				Fire();
			}
		} else {
			// After the last shot StartFire is not called, so the timer is already negative and
			// this branch finishes on the next update.
			timer -= unit.fdt();
			if (timer < 0f) {
				sr.sprite = null;
				parent.FinishActAbility();
				ResetWeaponSprite();
			}
		}
	}

	public override void StartAbility()
	{
		numShots = totalShots;
		StartFire();
	}

	public void StartFire() {
		Vector2 target;
		// Leads a tracked target to where it will be after flight time plus the wind-up, e.g. 300
		// units away gives 300 / 600 + 0.2 = 0.7 s of its velocity, which is estimated from its
		// position change over one frame step.
		if (useAutoTrack && tracking != null)
		{
			unit u = tracking;
			if (u != null)
			{
				Vector2 uPos = u.truePos;
				Vector2 uVelocity = (u.truePos - u.prevPos) / unit.fdt();
				Vector2 diff = u.truePos - parent.truePos;
				target = uPos + uVelocity * (diff.magnitude / arrowVelocity + fullTimer);
				direction = (target - parent.truePos).normalized;
			}
		}
		else
		{
			direction = (clickPos - parent.truePos).normalized;
		}
		parent.moving = false;
		SetWeaponSprite(null);
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction), false);
		timer = fullTimer;

		// The bow sits 6 units up when attached straight to the unit's transform, and 1 unit down
		// when attached to the draw body.
		float downAmount = -1f;
		if (sr.transform.parent.GetComponent<unit>() != null) {
			downAmount = 6f;
		} 
		if (direction.y > 0) {
			sr.transform.localPosition = new Vector3(0, downAmount, 1f);
			parent.facingUp = true;
		} else {
			sr.transform.localPosition = new Vector3(0, downAmount, -1f);
			parent.facingUp = false;
		}
	}

	void Fire()
	{
		sr.sprite = abilityPrefabs.inst.GetBow(tools.TrueAngle(direction),true);
		GameObject o = Instantiate(abilityPrefabs.inst.arrow);
		o.GetComponent<arrow>().velocity = direction * arrowVelocity;
		o.GetComponent<arrow>().truePos = parent.truePos+origin;
		o.GetComponent<arrow>().team = parent.team;
		o.GetComponent<arrow>().damage = damage;
		o.GetComponent<arrow>().parent = parent;
		soundPlayer.PlaySound(22);
		soundPlayer.PlaySound(23);
		o.GetComponent<arrow>().OverrideStart();
		// Each arrow restarts the aim and timer; the burst ends when the count reaches zero.
		numShots--;
		if (numShots > 0) {
			StartFire();
		} else {
			alreadyFired = true;
		}
	}


	public override void AIEvaluateChild(int queuePoint)
	{
		// The AI fires only at the closest enemy within 500 whose home is within 3000 and in clear
		// sight of the drag point, then aims straight at that home and sets spendingLeft to zero.
		unit targ = aiTools.FindClosestEnemy(parent, 500f);
		if (targ == null)
		{
			return;
		}
		if (targ != null && Vector2.Distance(parent.GetCurrentDragPoint(), targ.GetHome()) < (arrowVelocity * arrowTimer))
		{
			if (Physics2D.Linecast(parent.GetCurrentDragPoint(), targ.GetHome(), abilityPrefabs.inst.justObstMask).collider == null)
			{
				parent.aimingPower = this;
				direction = (targ.GetHome() - parent.GetCurrentDragPoint()).normalized;
				clickPos = targ.GetHome();
				parent.spendingLeft = 0f;
				FinishAiming();
			}
		}
	}
}
