/*
 * Lays a stunning beartrap at the caster's position with no aiming step. Aiming finishes at once,
 * and starting spawns the trap, sets 2 damage and stun, and passes it the caster's team and id.
 */
using UnityEngine;

public class trap : ability
{

    /// <summary>
    /// Zero cooldown and free movement before, during and after the cast leave the rest of the
    /// unit's turn open.
    /// </summary>
    public trap()
    {
        _directional = false;
        totalCooldown = 0;
        name = "Trap";
        description = "Unit lays a trap on the ground, which can damage enemies.";
        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveAfterCast = false;
        noMoveDuringCast = false;
        canUseAuto = false;
        ignoreForContinue = true;
        canKickDuring = true;
    }

    public override void AimUpdate()
    {
        FinishAiming();
    }

    public override void StartAbility() {
        GameObject t = tools.CreateFromResources("Beartrap");
        Beartrap tt = t.GetComponent<Beartrap>();
        t.transform.position = parent.Position();
        tt.dmg = 2;
        tt.stun = true;
        tt._team = parent.team;
        tt._cid = parent.cid();
        soundPlayer.PlaySound(19);
        parent.FinishActAbility(false);
    }
}
