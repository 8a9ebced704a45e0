/*
 * Debug autoplayer that keeps one instance alive across scenes. On the world map, Win+SpeedPlayer
 * turns it on. Each LateUpdate then sets Time.timeScale to timeScale and advances ActiveRoutine by
 * one step. The routine walks the avatar to the next visitable location and presses the go button.
 * In battle, it damages every living team 1 unit and calls winner.Win until loading starts.
 * Turning the player off is deferred through disabling until the world map is back.
 */
using UnityEngine;
using System.Collections;

public class debugSpeedPlayer : MonoBehaviour
{

    
    private static debugSpeedPlayer inst;

    public static mapLocation desiredLocation;
    public static bool HITTINGBUTTONS;

    public float timeScale = 15f;
    public bool active;
    public bool disabling;

    private IEnumerator ie;

    void Start()
    {
        // A later copy destroys itself, so only the first instance and its routine survive.
        if (inst != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            inst = this;
            ie = ActiveRoutine();
            DontDestroyOnLoad(gameObject);
        }
    }

    void Update()
    {
        // When there is neither a world map avatar nor a battle manager, and nothing is loading,
        // the player resets itself and restores normal speed.
        if (worldMapAvatar.inst == null && manager.inst == null && !loadingScreen.isLoading)
        {
            disabling = false;
            active = false;
            Time.timeScale = 1f;
            return;
        }

        HITTINGBUTTONS = active;

        if (FInput.GetButton("Win") && FInput.GetButtonDown("SpeedPlayer"))
        {
            if (active)
            {
                disabling = true;
            }
            else
            {
                if (worldMapAvatar.inst != null) active = true;
            }
        }

        if (disabling && worldMapAvatar.inst != null)
        {
            disabling = false;
            active = false;
            Time.timeScale = 1f;
        }

    }

    void LateUpdate()
    {
        if (!active) return;
        Time.timeScale = timeScale;

        // The enumerator is stepped by hand rather than through StartCoroutine, so a yielded
        // WaitForSeconds does not actually wait. Every yield just ends this frame's step, and the
        // routine pauses while active is false.
        ie.MoveNext();
    }

    private IEnumerator ActiveRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);

            while (loadingScreen.isLoading) yield return 1;
            if (worldMapAvatar.inst != null)
            {
                mapLocation ml = GetNext();
                desiredLocation = ml;

                // GetNext is called again on each retry, so the chosen location can change while
                // the avatar walks.
                while (worldMapAvatar.inst.host != ml)
                {
                    ml = GetNext();
                    desiredLocation = ml;
                    if (ml != null) worldMapAvatar.inst.GoTo(ml);
                    yield return new WaitForSeconds(0.5f);
                }

                if (ml != null && worldMapAvatar.inst.host == ml)
                {
                    goButton.inst.PressButton();
                }

                yield return new WaitForSeconds(0.5f);
            }

            while (manager.inst != null)
            {
                while (preparationsMenu.preparing) yield return 1;
                while (!spawnAllies.spawned) yield return 1;

                yield return new WaitForSeconds(0.25f);

                foreach (unit u in manager.AllUnits())
                {
                    if (u.team == 1 && !u.Dead())
                    {
                        // Deals 100 damage to each living team 1 unit. Win is then called only if
                        // the battle has not already been won.
                        u.Damage(this, 100, null, new Vector2());
                    }
                }

                yield return new WaitForSeconds(0.25f);

                if (!manager.HasWon())
                {
                    winner.Win(string.Empty);
                }

                if (loadingScreen.isLoading) break;
            }
        }
    }

    private mapLocation GetNext()
    {
        foreach (mapLocation ml in mapLocation.allLocations)
        {
            if (ml == null || ml.mapCallString == null) continue;
            // Picks the first location whose mapCallString is not "novisit" in any case and does
            // not contain "eaceful". A location excluded that way is still picked if its name
            // matches the overrideObjective save string, ignoring case.
            if (ml.mapCallString.ToLower() != "novisit" && !ml.mapCallString.Contains("eaceful")) return ml;
            if ((gameSave.GetString("overrideObjective", null) ?? string.Empty).ToLower() == ml.mapCallString.ToLower()) return ml;
        }

        // With no match, the autoplayer switches itself off and restores normal speed.
        active = false;
        disabling = false;
        Time.timeScale = 1;
        return null;
    }
}
