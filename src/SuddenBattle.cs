/*
 * Pressing "o" turns the current peaceful scene into a battle on the spot. Fight fades a loading
 * overlay in, tells the map to skip preparation and creates the battle setup from resources. It
 * then replaces each active civilian that stands for a caravan party member, and then the peaceful
 * avatar, with an ally unit spawned at the same position, level and facing. It fills the static
 * spawnAllies follower lists with these allies, moves the camera controller here, fades the
 * overlay out and plays an impact hit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SuddenBattle : MonoBehaviour
{
    /// <summary>
    /// Set once setup begins, after the first fade-in; any later call to Fight returns at once.
    /// </summary>
    bool triggered = false;

    public bool findAlliesAndSpawnThem = true;

    void Update()
    {
        if (Input.GetKeyDown("o"))
        {
            StartCoroutine(Fight());
        }
    }

    public IEnumerator Fight()
    {
        if(triggered)
        {
            yield break;
        }

        yield return StartCoroutine(loadingScreen.inst.Overlay(true, 2));

        mapInfo.inst.skipPreparation = true;

        Camera cam = Camera.main;
        // Removing the tag stops Camera.main from returning this camera from here on, because
        // Unity looks up the main camera by the MainCamera tag.
        cam.tag = "Untagged";

        triggered = true;
        tools.CreateFromResources("Battle Assets/Battle Setup");

        // Guards against spawning one character twice when several civilians, or a civilian and
        // the avatar, override to the same character.
        List<flamChar> spawnedChars = new List<flamChar>();
        // The static follower lists are replaced rather than appended to, so followers from any
        // earlier setup are dropped.
        spawnAllies.followers = new List<man>();
        spawnAllies.followersUnits = new List<unit>();

        if (civilian.allCivilians != null)
        {
            for (int i = 0; i < civilian.allCivilians.Count; i++)
            {
                if(civilian.allCivilians[i] == null)
                {
                    continue;
                }
                manRef mr = civilian.allCivilians[i].GetComponent<manRef>();
                if (mr != null && mr.isActiveAndEnabled)
                {
                    flamChar c = mr.overrideCharacter;

                    // Civilians with no override character, or whose character is not in the
                    // caravan, are not spawned, but they are still hidden by the SetActive(false)
                    // that follows.
                    if (c != flamChar.None && (fgm.GetCaravan().HasPartyMember(c)) && (!spawnedChars.Contains(c)))
                    {
                        partyMember p = fgm.GetCaravan().CallPartyMember(c);
                        
                        unit u = alliesPresent.SpawnAlly(c, mr.transform.position, p.level, mr.GetComponent<peaceDrawer>().facingUp, mr.GetComponent<peaceDrawer>().facingLeft, true);
                        spawnAllies.followers.Add(u.repMan);
                        spawnAllies.followersUnits.Add(u);
                        
                        spawnedChars.Add(c);
                    }
                    mr.gameObject.SetActive(false);
                }
            }
            // This check sits inside the allCivilians null check, so when that list is null the
            // avatar is neither spawned nor hidden.
            peacefulAvatar pp = peacefulAvatar.inst;
            if (pp != null)
            {
                flamChar c = pp.overrideCharacter;
                if ((fgm.GetCaravan().HasPartyMember(c)) && (!spawnedChars.Contains(c)))
                {
                    partyMember p = fgm.GetCaravan().CallPartyMember(c);

                    unit u = alliesPresent.SpawnAlly(c, pp.transform.position, p.level, pp.GetComponent<peaceDrawer>().facingUp, pp.GetComponent<peaceDrawer>().facingLeft, true);
                    spawnAllies.followers.Add(u.repMan);
                    spawnAllies.followersUnits.Add(u);
                    spawnedChars.Add(c);
                
                }
                pp.gameObject.SetActive(false);
            }
        }
        // The camera controller is moved to this object's position and zoomed before the old
        // camera is switched off.
        camScript.inst.SetGlobalTruepos(transform.position);
        camScript.inst.desiredZoom = 2;
        cam.gameObject.SetActive(false);

        yield return StartCoroutine(loadingScreen.inst.Overlay(false, 2));

        preparationsMenu.DoImpactHit();
    }
    
}
