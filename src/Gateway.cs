/*
 * Hides units that use this interactable, can end the level once the player's team has all gone
 * through, and brings the hidden units back when the manager's state changes to 0. Use stores each
 * unit in takenUnits and deactivates it. DoActualUpdate watches the state number and, on entering
 * 0, warps, reactivates and resets every stored unit before emptying the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gateway : interactable
{
    public bool victoryGate;

    List<unit> takenUnits;
    int lastPhase = -1;

    public GameObject warpTo;

    /// <summary>
    /// Range is measured from the currently selected unit's truePos, not from the passed unit.
    /// </summary>
    public override void PlanUse(unit u)
    {
        if (player.inst.selected != null)
        {
            if ( (player.inst.selected.truePos - (Vector2)transform.position).magnitude <= range)
            {
                player.inst.selected.AddInteract(this);
            }
        }
    }

    protected override void DoAwake()
    {
        showMarker = false;
    }

    public override void Use(unit u, Vector2 d)
    {
        if (takenUnits == null)
        {
            takenUnits = new List<unit>();
        }

        GameObject flash = tools.CreateFromResources("Exit Flash");
        flash.transform.position = u.transform.position;

        
        


        takenUnits.Add(u);
        u.inGateway = true;
        u.gameObject.SetActive(false);
        soundPlayer.PlayFromResources("opendoor");

        if (victoryGate)
        {
            CheckForWin();
        }
    }

    public override void DoActualUpdate()
    {
        // lastPhase starts at -1, so the first update always counts as a change, and the list is
        // processed once per entry into state 0.
        if (manager.GetCurrentState() != lastPhase)
        {
            lastPhase = manager.GetCurrentState();

            
            switch (lastPhase)
            {
                case 0:
                    {


                        if (takenUnits == null)
                        {
                            takenUnits = new List<unit>();
                        }

                        for (int i = 0; i < takenUnits.Count; i++)
                        {
                         
                            if (warpTo != null)
                            {
                                // Each unit lands at a random point up to 4 units from warpTo, so
                                // returning units are spread out; without warpTo they reappear
                                // where they were hidden.
                                takenUnits[i].WarpTo(warpTo.transform.position + (Vector3)Random.insideUnitCircle * 4);
                            }

                            takenUnits[i].gameObject.SetActive(true);

     

                            takenUnits[i].Reset(false);
                        }

                        takenUnits.Clear();
                    }
                    break;
            }

        }

    }


    void CheckForWin()
    {
        bool win = true;

        for (int i = 0; i < manager.allUnits.Length; i++)
        {
            unit u = manager.allUnits[i];

            

            if (u == null || u.Dead())
            {
                continue;
            }

            // A win needs every living unit on the player's team, including the one just added in
            // Use, to be in takenUnits; null or dead units are ignored.
            if (u.team == player.Team() && !takenUnits.Contains(u))
            {
                win = false;
                break;
            }
        }

        if (win)
        {
            winner.Win("ESCAPED");
        }


    }

 
}
