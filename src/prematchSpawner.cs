/*
 * Places the player's party at the start of a match. Start adds any listed characters missing from
 * the saved caravan, then spawns the whole party at the points or, if the party is larger than
 * numAlliesAllowed, runs ChoosingCharacters. That coroutine shows one preview per slot and lets
 * the player select a slot and swap in another party member from a row of choices. On the begin
 * button it spawns the previewed characters, fills spawnAllies' follower lists and requests the
 * planning phase, holding manager.cannotExecute true throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class prematchSpawner : MonoBehaviour {
    public Transform[] points;
    public bool facingLeft;
    public bool facingUp = true;
    public int numAlliesAllowed = 7;
    public man[] followers;
    public static prematchSpawner inst;
    public int defaultLevel = 10;
    public flamChar[] addTheseCharacters;

    bool finished;

    void Awake() {
        // inst is set in Awake so other scripts can reach it from their own Start.
        inst = this;
    }

    void Start() {
        // Without a loaded save nothing is added or spawned.
        if (fgm.inst == null || fgm.inst.currentSave == null) {
            return;
        }
        this.AddNewChars();

        // When the party fits, every member spawns directly, and Spawn uses points[i] per party
        // index, so points needs one entry per member.
        if (fgm.inst.currentSave.saveCaravan.party.Length <= this.numAlliesAllowed) {
            
            this.Spawn();
            return;
        }
        StartCoroutine(ChoosingCharacters());
    }

    public IEnumerator ChoosingCharacters() {
        if (manager.inst != null) {
            manager.cannotExecute = true;
        }
        int selected = -1;
        // currentlyOut is indexed by party position and marks who holds a preview slot; previews
        // start as party members 0 to numAlliesAllowed-1, so those flags start true.
        bool[] currentlyOut = new bool[fgm.GetParty().Length];
        manDrawer[] previews = new manDrawer[numAlliesAllowed];
        manDrawer[] choices = new manDrawer[fgm.inst.currentSave.saveCaravan.party.Length];
        SpriteRenderer[] highlights = new SpriteRenderer[numAlliesAllowed];

        GameObject sel = Instantiate(Resources.Load("cursorSelect")) as GameObject;
        GameObject hl = Instantiate(Resources.Load("cursorHighlight")) as GameObject;
        GameObject beginButton = Instantiate(Resources.Load("beginButton")) as GameObject;
        // 16/9 times the orthographic size is the half width of a 16:9 view, putting the button 25
        // units in from the right edge and 6 above the bottom.
        beginButton.transform.position = new Vector3(uiCam.UICam().orthographicSize * 16f / 9 - 25, -uiCam.UICam().orthographicSize + 6, 0);
        beginButton.transform.parent = this.transform;

        GameObject csel = Instantiate(Resources.Load("cursorSelect")) as GameObject;
        GameObject chl = Instantiate(Resources.Load("cursorHighlight")) as GameObject;
        GameObject holderFlash = Instantiate(Resources.Load("2bl")) as GameObject;

        GameObject holder = new GameObject("choiceHolder");
        TextMesh choiceText = (Instantiate(Resources.Load("choiceText")) as GameObject).GetComponent<TextMesh>();
        choiceText.transform.parent = holder.transform;
        choiceText.transform.localPosition = new Vector3(-12, 12);

        // The choice row and its flash go on layer 13, as do the choices and pedestals built
        // below.
        holder.layer = 13;
        holderFlash.layer = 13;
        holder.transform.parent = this.transform;
        holder.transform.position = Vector3.zero;

        for (int i = 0; i < numAlliesAllowed; i++) {
            currentlyOut[i] = true;

            GameObject preview = new GameObject("charPreview");
            previews[i] = preview.AddComponent<manDrawer>();
            preview.transform.parent = this.transform;
            preview.transform.position = points[i].position;
            previews[i].originalPos = preview.transform.localPosition;
            previews[i].drawShadow = true;
            previews[i].drawWeapon = true;
            previews[i].SetMan(fgm.inst.currentSave.saveCaravan.party[i].ToMan());

            GameObject hm = Instantiate(Resources.Load("charChooseHighlight")) as GameObject;
            hm.transform.position = previews[i].transform.position + new Vector3(0, 0, 2);
            hm.GetComponent<SpriteRenderer>().color = manager.GetTeamColor(0, true);
            highlights[i] = hm.GetComponent<SpriteRenderer>();
        }


        for (int i = 0; i < fgm.GetParty().Length; i++) {
            GameObject holderObj = new GameObject("choice");
            choices[i] = holderObj.AddComponent<manDrawer>();
            choices[i].transform.parent = holder.transform;
            choices[i].gameObject.layer = 13;
            // Choices sit 16 units apart in party order, so choice i always matches party index i.
            choices[i].transform.localPosition = new Vector3(16 * i, 0);
            choices[i].originalPos = choices[i].transform.localPosition;
            choices[i].drawShadow = true;
            choices[i].drawWeapon = true;
            choices[i].SetMan(fgm.GetParty()[i].ToMan());

            SpriteRenderer ps = new GameObject("pedestal").AddComponent<SpriteRenderer>();
            ps.sprite = Resources.Load<Sprite>("char chooser/character_pedestal");
            ps.transform.parent = choices[i].transform;
            ps.transform.localPosition = new Vector3(0, -11, 15);
            ps.gameObject.layer = 13;
        }

        holder.SetActive(false);

        bool go = false;
        sel.SetActive(false);
        hl.SetActive(false);

        // Each pass is one frame: the begin button ends selection, a click on a choice swaps it
        // into the selected slot, a click on a preview selects it, and a click elsewhere clears
        // the selection.
        while (!go) {

            // Hovering sets the begin button to state 1, and a click leaves the loop at once,
            // before any other input that frame is handled.
            if (beginButton.GetComponent<Collider2D>().OverlapPoint(uiCam.inst.MousePosition())) {
                beginButton.GetComponent<spriteState>().SetState(1);
                if (FInput.GetMouseButtonDown(0)) {
                    go = true;
                    break;
                }
            } else {
                beginButton.GetComponent<spriteState>().SetState(0);
            }

            bool overlappingChoiceMenu = false;

            sel.SetActive(selected != -1);
            hl.SetActive(false);
            csel.SetActive(selected != -1);
            chl.SetActive(false);
            if (selected == -1) {
                holder.SetActive(false);
            } else {
                man m = previews[selected].current;

                choiceText.text = m.currentCharacter.ToString() + "\n LEVEL " + m.level + "\n " + jobNames.JobNameCaps(m.jobType);

                for (int i = 0; i < choices.Length; i++) {
                    choices[i].SetOpacity(1f);
                    // The choice matching the selected preview gets the select cursor and is never
                    // hover-checked, so clicking it does nothing.
                    if (previews[selected].current.currentCharacter == choices[i].current.currentCharacter) {
                        csel.transform.position = choices[i].transform.position;
                    } else {
                        Vector2 delta = camScript.GetMousePos(false) - choices[i].transform.position;
                        // A choice within 12 units of the mouse counts as hovered: the info text
                        // switches to it, and the flag stops this click from also clearing the
                        // selection below.
                        if (delta.magnitude < 12) {
                            chl.transform.position = choices[i].transform.position;
                            chl.SetActive(true);
                            overlappingChoiceMenu = true;

                            m = choices[i].current;
                            choiceText.text = m.currentCharacter.ToString() + "\n LEVEL " + m.level + "\n " + jobNames.JobNameCaps(m.jobType);

                            if (FInput.GetMouseButtonDown(0)) {

                                flamChar x1 = choices[i].current.currentCharacter;
                                flamChar x2 = previews[selected].current.currentCharacter;

                                // loc1 is the clicked choice's party index and loc2 that of the
                                // selected preview's character; swapping their flags keeps
                                // currentlyOut in step with the previews.
                                int loc1 = i;
                                int loc2 = -1;
                                
                                for (int j = 0; j < fgm.GetParty().Length; j++) {
                                    if (fgm.GetParty()[j].character == previews[selected].current.currentCharacter) {
                                        loc2 = j;
                                        break;
                                    }
                                }

                                bool y = currentlyOut[loc1];
                                currentlyOut[loc1] = currentlyOut[loc2];
                                currentlyOut[loc2] = y;

                                // If the clicked character already fills another slot, that slot
                                // takes the selected slot's character, so the two slots trade
                                // places instead of showing one character twice.
                                for (int j = 0; j < previews.Length; j++) {
                                    if (previews[j].current.currentCharacter == x1) {
                                        previews[j].SetMan(fgm.inst.currentSave.saveCaravan.CallPartyMember(x2).ToMan());
                                        GameObject switchedPrefab = Instantiate(Resources.Load("charSwitch")) as GameObject;
                                        switchedPrefab.transform.position = previews[j].transform.position + new Vector3(0, -3, 0);
                                        break;
                                    }
                                }
                                // The selected slot then shows the clicked character, and each
                                // change spawns a charSwitch effect.
                                previews[selected].SetMan(fgm.inst.currentSave.saveCaravan.CallPartyMember(x1).ToMan());
                                GameObject switchedPrefab2 = Instantiate(Resources.Load("charSwitch")) as GameObject;
                                switchedPrefab2.transform.position = previews[selected].transform.position + new Vector3(0, -3, 0);
                            }
                        } else {
                            // Unhovered choices that hold no slot are drawn at half opacity.
                            if (!currentlyOut[i]) {
                                choices[i].SetOpacity(.5f);
                            }
                        }
                    }
                }
            }
            // This runs before the preview loop, so a click on another preview clears the old
            // selection and then selects the new one in the same frame.
            if (FInput.GetMouseButtonDown(0) && !overlappingChoiceMenu) {
                selected = -1;
            }

            for (int i = 0; i < numAlliesAllowed; i++) {
                if (selected == i) {
                    // Highlights ease toward white when selected, toward tools.ColorPow of the
                    // team colour when hovered, and back to the team colour otherwise, at 12 times
                    // the frame time.
                    highlights[i].color = Color.Lerp(highlights[i].color, Color.white, Time.deltaTime * 12);
                    sel.SetActive(true);
                    sel.transform.position = previews[i].transform.position;
                } else {

                    Vector2 diff = camScript.GetMousePos(false) - previews[i].transform.position;
                    if (diff.magnitude < 12) {
                        highlights[i].color = Color.Lerp(highlights[i].color, tools.ColorPow(manager.GetTeamColor(0, true), .4f), Time.deltaTime * 12);
                        hl.SetActive(true);
                        hl.transform.position = previews[i].transform.position;

                        if (FInput.GetMouseButtonDown(0) && !overlappingChoiceMenu) {
                            selected = i;

                            // The choice row opens up and to the right of the clicked preview, and
                            // the flash is stretched to span it: with 5 party members it is
                            // centred 32 units along at x scale 40.
                            holder.transform.position = previews[i].transform.position + new Vector3(16, 16);
                            holder.SetActive(true);
                            holderFlash.SetActive(true);
                            holderFlash.GetComponent<anim2D>().Begin();
                            holderFlash.transform.position = holder.transform.position + new Vector3(fgm.GetParty().Length * 16 / 2f - 8, -7, -5);
                            holderFlash.transform.localScale = new Vector3(8 * fgm.GetParty().Length, 13, 1);
                        }
                    } else {
                        highlights[i].color = Color.Lerp(highlights[i].color, manager.GetTeamColor(0, true), Time.deltaTime * 12);
                    }
                }
            }

            yield return true;
        }

        holder.SetActive(false);

        // spawnAllies' lists are rebuilt in preview order from the spawned units;
        // postBattleScreen.StartUp later copies these followers.
        spawnAllies.spawned = true;
        spawnAllies.followers = new List<man>();
        spawnAllies.followersUnits = new List<unit>();
        for (int i = 0; i < previews.Length; i++) {
            man m = previews[i].current;
            // Each ally spawns 4 units below its preview, after which the preview and its
            // highlight are destroyed.
            unit u = alliesPresent.SpawnAlly(m.currentCharacter, previews[i].transform.position + new Vector3(0, -4, 0), m.level, this.facingUp, this.facingLeft, true, null);
            spawnAllies.followers.Add(u.repMan);
            spawnAllies.followersUnits.Add(u);

            GameObject switchedPrefab2 = Instantiate(Resources.Load("charSwitch")) as GameObject;
            switchedPrefab2.transform.position = previews[i].transform.position + new Vector3(0, -4, 0);
            Destroy(previews[i].gameObject);
            Destroy(highlights[i].gameObject);
        }
        // The planning phase is requested before the half-second wait, and cannotExecute is
        // released only after it.
        manager.inst.TryPlanningPhase(false);
        Destroy(sel);
        Destroy(hl);
        Destroy(beginButton);
        Destroy(csel);
        Destroy(chl);
        Destroy(holderFlash);
        float wait = .5f;
        while (wait > 0) {
            wait -= Time.deltaTime;
            yield return true;
        }
        manager.cannotExecute = false;
        yield break;
    }

    /// <summary>
    /// Any character in addTheseCharacters that CallPartyMember cannot find is created at
    /// defaultLevel, randomly generated and unnamed, and added to the caravan; characters already
    /// present are left untouched.
    /// </summary>
    void AddNewChars() {
        for (int i = 0; i < this.addTheseCharacters.Length; i++) {
            if (fgm.inst.currentSave.saveCaravan.CallPartyMember(this.addTheseCharacters[i]) == null) {
                man m = new man();
                m.level = defaultLevel;
                m.noName = true;
                m.GenerateRandom = true;
                m.currentCharacter = this.addTheseCharacters[i];
                m.KickStart();

                fgm.inst.currentSave.saveCaravan.AddPartyMember(m);
            }
        }
    }

    /// <summary>
    /// Spawns every party member in party order, 4 units below the matching point, and records them
    /// in spawnAllies the same way ChoosingCharacters does.
    /// </summary>
    void Spawn() {
        spawnAllies.followers = new List<man>();
        spawnAllies.followersUnits = new List<unit>();
        for (int i = 0; i < fgm.GetParty().Length; i++) {
            man m = fgm.GetParty()[i].ToMan();
            unit u = alliesPresent.SpawnAlly(m.currentCharacter, this.points[i].position + new Vector3(0, -4, 0), m.level, this.facingUp, this.facingLeft, true, null);
            spawnAllies.followers.Add(u.repMan);
            spawnAllies.followersUnits.Add(u);
        }

        this.finished = true;
    }

    void Update() {
    }
}
