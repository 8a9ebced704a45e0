/*
 * Usable accessory that makes the unit hop and speeds it up by multiplier for the rest of its
 * turn. Aiming confirms immediately and rescales the remaining movement budget. Use launches the
 * hop and speeds up both the run animation and the move speed. ActUpdate finishes the action once
 * the unit lands.
 */
using UnityEngine;

[System.Serializable]
public class dancingshoes : battleAccessory
{
	SpriteRenderer sr;

	float drawerBaseFrameSpeed;
	float multiplier = 1.1f;
	int numHit;
	float hopTime = 0.3f;
	float rad = 16*1;
	float smokeTimer;
	public dancingshoes()
	{
		usable = true;
		moveAfterUse = true;
		noMoveAfterCast = false;
		canUseAbilityAfterward = true;
		expendsMove = false;
		
		name = "Dancing Shoes";
		description = "Raises speed and luck for this turn. Can be used repeatedly.";
	}

	public override void Refresh()
	{

	}

	protected override void _CancelAim()
	{
		sr.GetComponent<Renderer>().enabled = false;
	}

	public override void AimUpdateChild()
    {
		self = user.parent;
		if (sr == null)
		{
            sr = Object.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            sr.transform.position = self.transform.position + new Vector3(0, 16 * 0.5f, 0);
            sr.transform.parent = self.drawer.drawBody;
        }
        
        sr.GetComponent<Renderer>().enabled = true;
        user.FinishAiming();
        sr.GetComponent<Renderer>().enabled = false;
		soundPlayer.PlayFromResources("confirm", 1f,1f);

		//Immediately spend extra.
		self.spendingLeft -= self.SpendingInTime(hopTime);
		// Total spending is raised by the extra 10 percent of what remains; for example, 20 left
		// adds 2 to the total.
		self.overrideTotalSpending = self.TotalSpending() + self.spendingLeft * (multiplier - 1);
		// The remaining budget is then scaled, so 20 becomes 22, matching the raised total.
		self.spendingLeft = multiplier * self.spendingLeft;
		self.timeIntoTurn += hopTime;
	}

	public override void Use()
	{	self.status.AddKnockUpVelocity(hopTime * self.status.knockUpGravity / 2);
		// Frame time is divided rather than multiplied, so a shorter time per frame makes the run
		// animation play faster.
		drawerBaseFrameSpeed = self.drawer.runFrameTime;
		self.drawer.runFrameTime = self.drawer.runFrameTime / multiplier;
		self.moveSpeed = multiplier * self.moveSpeed;

		soundPlayer.PlaySound(se.powerUp);
	}

	public override void ActUpdate() 
	{
		if (self.status.knockedUp || self.status.knockUpVelocity > 0)
			return;

		self.FinishActAbility();
	}
}
