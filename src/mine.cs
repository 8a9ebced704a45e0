/*
 * Toggles between laying an explosive mine at the unit and detonating it. The mine object is
 * looked up in gameStateIndex by the parent's ID plus "_mine", and whether that object is active
 * decides which action runs. Name, description and cooldown switch with the state.
 */
using UnityEngine;

public class mine : ability
{

    

    public mine()
    {
        _directional = false;
        totalCooldown = 0;
        SetNameDesc(MineExists());
        expendsMove = false;
        canUseAbilityAfterward = true;
        noMoveAfterCast = false;
        noMoveDuringCast = false;
        canUseAuto = false;
        ignoreForContinue = true;
        canKickDuring = true;
    }


    public override void Reset()
    {
        SetNameDesc(MineExists());
    }

    public override void AimUpdate()
    {
        // Needs no target, so aiming finishes at once.
        FinishAiming();
    }

    void SetNameDesc(bool detonate)
    {
        if (detonate)
        {
            name = "Detonate";
            description = "Detonate an existing mine.";
        }
        else
        {
            name = "Mine";
            description = "Unit lays a mine, which can be detonated during a later turn.";
        }
    }

    public override void StartAbility()
    {
        // Cooldown becomes 2 after detonating and 0 after placing, so a detonate can follow
        // straight away.
        if (MineExists())
        {
            Mine_Explosive m = GetMine();
            totalCooldown = 2;
            m.Detonate();
            SetNameDesc(false);
        }
        else
        {
            Mine_Explosive m = GetMine();
            totalCooldown = 0;
            m.transform.position = parent.Position();
            soundPlayer.PlaySound(19);
            SetNameDesc(true);
        }
        parent.FinishActAbility();
        
    }

    Mine_Explosive GetMine()
    {
        GameObject m = gameStateIndex.GetObject(ID());
        if(m == null)
        {
            Mine_Explosive me = tools.CreateFromResources("Explosive").GetComponent<Mine_Explosive>();
            me.transform.position = parent.Position();
            me.dmg = 2;
            me.stun = true;
            me._cid = parent._cid;
            me._team = parent.team;
            me.ID = ID();
            return me;
        }
        else
        {
            Mine_Explosive me = m.GetComponent<Mine_Explosive>();
            me.gameObject.SetActive(true);
            return me;
        }
    }
    bool MineExists()
    {
        // Before a parent is set there is no ID to look up, so no mine is reported.
        if(parent == null)
        {
            return false;
        }
        GameObject m = gameStateIndex.GetObject(ID());
        if (m == null)
        {
            return false;
        }
        return m.activeSelf;
    }

    string ID()
    {
        return gameStateIndex.GetID(parent.gameObject) + "_mine";
    }
}
