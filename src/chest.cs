/*
 * Chest that queues an interaction for the selected unit when it is within range; using it awards
 * the item named by award, detaches and shows chestDie, then destroys itself.
 */
using UnityEngine;

public class chest : interactable
{
    public string award;

    public GameObject chestDie;
    

    private bool forward = true;

    public override void PlanUse(unit u)
    {
        if (player.inst.selected != null)
        {
            if ((player.inst.selected.truePos - (Vector2)transform.position).magnitude <= range)
            {
                player.inst.selected.AddInteract(this, Vector2.zero);
            }
        }
    }

    public override void Use(unit u, Vector2 d)
    {
        // A second use in the same turn just ends the action without an award.
        if (interactedThisTurn)
        {
            u.FinishActAbility(false);

            return;
        }

        itemStuff.AwardItemInBattle(award, u);

        chestDie.SetActive(true);

        chestDie.transform.parent = null;

        u.FinishActAbility(false);
        Destroy(gameObject);
    }
}
