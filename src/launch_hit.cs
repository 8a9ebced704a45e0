/*
 * Status that triggers a ground stomp on the unit it is attached to during the act phase, then
 * removes itself. Enemies of the attacker inside the radius take damage and are launched upward.
 * In the plan phase the status only removes itself.
 */
using UnityEngine;

public class launch_hit : statusCondition
{
    public unit attacker;
    public float radius = 20f;
    public int damage = 2;

    public override void DoPlanUpdate()
    {
        self.RemoveStatus(this);
    }

    public override void DoActUpdate()
    {
        // While the unit is still knocked up the stomp waits; it is tried again on each act
        // update.
        if (self.status.knockedUp)
        {
            return;
        }
        tools.CreateFromResources("earthstomp_effect").transform.position = self.Position();
        soundPlayer.PlaySound(39);
        Collider2D[] hitBoxes = Physics2D.OverlapCircleAll(self.Position(), radius, (int)abilityPrefabs.inst.justHitBoxMask);
        bool flag = false;
        for (int i = 0; i < hitBoxes.Length; i++)
        {
            // The unit component is looked up on the parent of each hit box.
            unit target = hitBoxes[i].transform.parent.GetComponent<unit>();
            if (target != null && target.team != attacker.team)
            {
                float launchSpeed = 50f;
                float relativeDistance;
                relativeDistance = (target.Position() - self.Position()).magnitude / radius;
                // Launch speed is 50 × (1 + (1 − distance/radius)). A target at the centre gets
                // 100, one at half the radius gets 75, and one at the edge gets 50.
                launchSpeed *= 1f + (1f - relativeDistance);
                target.AddKnockUpVelocity(launchSpeed);
                target.Damage(this, damage, self);
            }
        }
        camScript.inst.StartRumble(3f, 0.5f, 20f);
        self.RemoveStatus(this);
    }
}
