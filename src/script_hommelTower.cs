/*
 * Runs a battle in which Hommel joins mid-fight. Start blocks winning and launches
 * HommelBattleRoutine, which waits for the first wave to die, pushes Logan and Arberine out of
 * this object's collider, and spawns Hommel as an ally along with one enemy locked onto him.
 * Dialogue and a parry tutorial follow while the two heroes are kept from being dragged or staying
 * selected. Once that enemy dies, the routine restores Hommel's powers, adds him to the caravan,
 * spawns the second wave and allows winning again.
 */
using UnityEngine;
using System.Collections;

public class script_hommelTower : MonoBehaviour
{
    public newSpawner[] firstWave;
    public newSpawner nextGuy;
    public newSpawner[] secondWave;
    public GameObject hommelDown;

    public GameObject dialogue1;
    public GameObject dialogue2;

    public otherTutorial tutWindowThing;

    unit logan, arberine, hommel;

	// Use this for initialization
	void Start ()
    {
        manager.inst.canWin = false;
        StartCoroutine(HommelBattleRoutine());
	}
	
	public IEnumerator HommelBattleRoutine()
    {
        yield return new WaitForSeconds(1f);
        logan = GameObject.Find("LOGAN").GetComponent<unit>();
        arberine = GameObject.Find("ARBERINE").GetComponent<unit>();

        while (!newSpawner.AllDead(firstWave))
        {
            yield return true;
        }

        // Heroes standing inside this collider are knocked away from this object's position with
        // 100 knockback and 100 knockup before Hommel appears.
        var hcol = GetComponent<Collider2D>();
        if (hcol.OverlapPoint(logan.truePos))
        {
            logan.AddKnockBackVelocity((logan.truePos - (Vector2)transform.position).normalized * 100f);
            logan.AddKnockUpVelocity(100f);
        }

        if (hcol.OverlapPoint(arberine.truePos))
        {
            arberine.AddKnockBackVelocity((arberine.truePos - (Vector2)transform.position).normalized * 100f);
            arberine.AddKnockUpVelocity(100f);
        }


        // The state is set to 4 around each spawn and back to 3 before the planning-phase call.
        manager.inst.currentState = 4;

        soundPlayer.PlaySound(19);
        hommel = spawnAllies.SpawnAlly(flamChar.Hommel, hommelDown.transform.position, 2, false, true, true);
        hommelDown.SetActive(false);
        hommel.initialStatusKnockUp = 32f;

        yield return true;

        nextGuy.Spawn();
        nextGuy.LastSpawned().aggroTarget = hommel;
        nextGuy.LastSpawned().onlyAggro = hommel;

        yield return new WaitForSeconds(1.2f);

        manager.inst.currentState = 3;
        // The aggro on Hommel is reassigned around the state change and the TryPlanningPhase call
        // so that it still points at him afterwards.
        nextGuy.LastSpawned().aggroTarget = hommel;
        nextGuy.LastSpawned().onlyAggro = hommel;
        manager.inst.TryPlanningPhase(false);
        nextGuy.LastSpawned().aggroTarget = hommel;
        nextGuy.LastSpawned().onlyAggro = hommel;

        yield return true;

        // Hommel's first power is disabled and his second has no cooldown during the parry
        // tutorial; both are restored after the enemy dies.
        hommel.powers[0].enabled = false;
        hommel.powers[1].totalCooldown = 0;

        while (manager.GetCurrentState() == 1)
        {
            yield return true;
        }

        dialogue1.SetActive(true);
        StartCoroutine(tools.SmoothMainCamMove(camScript.inst.truePos, hommel.truePos, 250f, 15f));

        yield return new WaitForSeconds(0.5f);
        while (fgm.cutscene)
        {
            yield return true;
        }

        StartCoroutine(tools.SmoothMainCamMove(camScript.inst.truePos, new Vector2(170f, -40f), 250f, 15f));

        yield return StartCoroutine(tutWindowThing.HommelParry(hommel, nextGuy));

        // Until the enemy dies, its first cooldown is zeroed every frame, and the heroes are
        // undragged and deselected.
        while(!nextGuy.IsDead())
        {
            nextGuy.Spawned().cooldowns[0] = 0;

            logan.dragging = false;
            arberine.dragging = false;
            if (player.inst.selected == logan || player.inst.selected == arberine)
            {
                player.inst.selected = null;
            }

            yield return true;
        }

        hommel.powers[0].enabled = true;
        hommel.powers[1].totalCooldown = 3;

        StartCoroutine(tools.SmoothMainCamMove(camScript.inst.truePos, hommel.truePos, 250f, 15f));

        dialogue2.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        while (fgm.cutscene)
        {
            yield return true;
        }

        yield return true;


        // Adds Hommel's repMan to the caravan, marks the member as joined this level and waits for
        // the join notifier to close.
        partyMember pm = fgm.GetCaravan().AddPartyMember(hommel.repMan);
        pm.justAddedThisLevel = true;

        allyGetNotifier agn = allyGetNotifier.AllyJoin(pm);

        while(agn.active)
        {
            yield return true;
        }

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(tools.SmoothMainCamMove(camScript.inst.truePos, ((Vector2)secondWave[1].transform.position + hommel.truePos) / 2f, 350f, 15f));

        manager.inst.currentState = 4;
        newSpawner.SpawnWave(secondWave);
        soundPlayer.PlaySound(19);

        yield return new WaitForSeconds(1f);

        manager.inst.currentState = 3;

        // Re-enables Logan's second power and clears cannotExecute before the final planning
        // phase; canWin is restored last.
        logan.powers[1].enabled = true;

        manager.cannotExecute = false;
        manager.inst.TryPlanningPhase(false);
        manager.inst.canWin = true;
            yield break;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
