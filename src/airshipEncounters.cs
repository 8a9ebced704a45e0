/*
 * Runs airship flybys. In planning it checks each encounter's trigger circle for team-0 units and
 * makes a triggered encounter current, sounding a horn and enabling its linked object. A coroutine
 * stepped once per DoFixedUpdate then shows the warning and activates the airship if it is hidden.
 * It sends the airship to one waypoint per cycle, and flies it off the map once the waypoints run
 * out. The AudioSource fades toward 0.7 while an encounter is current and toward 0 otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class airshipEncounters : updateMe
{
    public static airshipEncounters inst;
    public encounter[] encounters;
    public airshipMover airship;

    encounter currentEncounter;
    AudioSource aud;

    [System.Serializable]
    public class encounter
    {
        public Transform trigger;
        public float radius;
        public Transform[] goTo;
        public int index;
        public GameObject enableThis;
        public float height = 160;
    }

    /// <summary>
    /// Advanced by hand with MoveNext, so each step runs only to the next yield and yielded values
    /// are not waited on.
    /// </summary>
    System.Collections.IEnumerator current;
    float fullVol = .7f;

    dangerWarning warning;

    /// <summary>
    /// Makes encounter i current without the trigger test, so i must index into encounters.
    /// </summary>
    public void DoEncounter(int i)
    {
        currentEncounter = encounters[i];
        StartCoroutine(tools.PlaySoundDelay("sounds/airshipHornDistant", .35f, 2));
        if (encounters[i].enableThis != null)
            encounters[i].enableThis.SetActive(true);
    }

    void Start()
    {
        inst = this;
        aud = GetComponent<AudioSource>();
        current = EncounterRoutine();
        warning = (Instantiate(Resources.Load("dangerWarning") as GameObject) as GameObject).GetComponent<dangerWarning>();
        warning.text.text = "airship overhead";
    }

    void Update()
    {
        if (currentEncounter != null)
        {
            aud.volume += Time.deltaTime * 3;
            if (aud.volume > fullVol)
                aud.volume = fullVol;
        }
        else
        {
            aud.volume -= Time.deltaTime * 3;
            if (aud.volume < 0)
                aud.volume = 0;
        }
    }

    public override void DoFixedUpdate()
    {
        if (current != null)
            current.MoveNext();
    }

    public override void PlanningPhase()
    {
        for (int i = 0; i < encounters.Length; i++)
        {
            encounter enc = encounters[i];
            // An encounter can keep triggering only while its index is below goTo.Length.
            if (enc.index >= enc.goTo.Length)
                continue;
            Collider2D[] cols = Physics2D.OverlapCircleAll(enc.trigger.position, enc.radius, abilityPrefabs.inst.justHitBoxMask);
            for (int j = 0; j < cols.Length; j++)
            {
                Collider2D col = cols[j];
                if (col.transform.parent.GetComponent<unit>() != null && col.transform.parent.GetComponent<unit>().team == 0)
                {
                    currentEncounter = enc;
                    StartCoroutine(tools.PlaySoundDelay("sounds/airshipHornDistant", .35f, 2));
                    if (encounters[i].enableThis != null)
                        encounters[i].enableThis.SetActive(true);
                    Debug.Log("COMING FOR YA");
                    // This break leaves only the collider loop, so a later triggered encounter
                    // replaces an earlier one as current.
                    break;
                }
            }
        }
    }

    IEnumerator EncounterRoutine()
    {
        while (true)
        {
            yield return true;
            while (currentEncounter == null)
            {
                warning.enabled = false;
                yield return false;
            }

            warning.enabled = true;
            if (!airship.gameObject.activeSelf)
            {
                // A hidden airship is shown at its present x and at the first waypoint's y.
                airship.GetComponent<airshipDrawer>().truePos = new Vector2(airship.truePos.x, currentEncounter.goTo[0].position.y);
                airship.gameObject.SetActive(true);
            }
            
            if (currentEncounter.goTo.Length <= currentEncounter.index)
            {
                // Because this enumerator is stepped by hand, the yielded Coroutine is not
                // awaited: the next step clears the encounter at once while MoveOffMap runs on its
                // own.
                yield return StartCoroutine(MoveOffMap());
                currentEncounter = null;
            }
            else
            {
                Vector2 pos = currentEncounter.goTo[currentEncounter.index].position;
                airship.GoTo(new Vector3(pos.x, pos.y, currentEncounter.height));
                currentEncounter.index++;
            }
            // The next waypoint is issued only after the airship stops and the manager's state has
            // left 1.
            while (airship.moving)
                yield return false;
            while (manager.GetCurrentState() == 1)
                yield return false;
        }
    }

    IEnumerator MoveOffMap()
    {
        Vector2 pos;
        // A positive x scale is set by GoTo when heading left, so the airship exits toward x =
        // -1500; otherwise it exits toward 1500.
        if (airship.gameObject.transform.localScale.x > 0f)
            pos = new Vector2(-1500, airship.truePos.y);
        else
            pos = new Vector2(1500, airship.truePos.y);
        airship.GoTo(new Vector3(pos.x,pos.y,airship.height));
        while ((airship.truePos - pos).magnitude > 100)
        {
            yield return false;
        }
        airship.gameObject.SetActive(false);
    }
}
