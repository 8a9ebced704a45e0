/*
 * Runs the victory screen. StartUp builds one portrait and one experience card per follower.
 * Update then fades the covers in while a step counter reveals the title, kills, silver, stealth
 * and experience lines in turn, each waiting for the previous readOut to finish. The last step
 * adds stealth experience to the shared ally pool and starts AddExperiences, which feeds that pool
 * to each follower's card and then sets waitingToLeave. A key or click then sets saveOrNot, and
 * Update hands the win to the caravan and loads the next level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class postBattleScreen : MonoBehaviour {
    public SpriteRenderer mainCover;
    public SpriteRenderer art;
    public SpriteRenderer backCover;
    public readOut victoryName;
    public readOut kills, gold, totalEx, stealth;
    public GameObject manDraw;
    public GameObject levelUp;
    public GameObject exNum;
    public GameObject card;
    public GameObject pressToGo;
    private bool waitingToLeave;
    bool saveOrNot;
    public man hero;
    public man[] followers;
    public manDrawer[] drawers;
    public float fadeSpeed = 0.2f;
    public charCard_postBattle[] cards;
    public int[] experienceToAdd;
    float xBorder = 24;
    float yBorder = 92;
    Color coverColor;
    /// <summary>
    /// This is the cover's alpha as read in Start; a climbs from 0 toward it and drives the fade of
    /// the covers and the art.
    /// </summary>
    float maxA;
    float a;

    public bool active;
    /// <summary>
    /// This is the step of the text sequence in Update: 0 waits on the title, 1 on kills, 2 on
    /// silver and 3 on stealth, while 4 means every line has started and that switch does nothing
    /// more.
    /// </summary>
    int whichText;
    public int currentLevel;

    void Start() {
        // This is read before the first Update overwrites mainCover.color, so it holds the
        // sprite's own alpha.
        this.maxA = this.mainCover.color.a;
        this.Scale();
    }

    void Scale() {
        this.backCover.transform.localScale = new Vector3(1000, 300, 1);
        // The cover's x scale is the camera half width minus half of xBorder, rounded:
        // orthographic size 90 at aspect 16/9 gives round(160 - 12) = 148, while the y scale stays
        // 54.
        float camRatio = uiCam.UICam().aspect;
        float camHeight = uiCam.UICam().orthographicSize;
        Vector3 scaleVector = new Vector3(Mathf.Round(camHeight * camRatio - xBorder / 2), 54, 1f);
        this.mainCover.transform.localScale = scaleVector;
        coverColor = mainCover.color;

        // The title is placed at (-scale.x + 13, scale.y - 13) from the cover's position, and the
        // four stat lines sit 15, 22, 29 and 36 units below the title.
        victoryName.transform.position = mainCover.transform.position + new Vector3(-scaleVector.x + 13, scaleVector.y - 13, -2);

        kills.transform.position = victoryName.transform.position + new Vector3(0, -15);
        gold.transform.position = victoryName.transform.position + new Vector3(0, -22);
        stealth.transform.position = victoryName.transform.position + new Vector3(0, -29);
        totalEx.transform.position = victoryName.transform.position + new Vector3(0, -36);

        this.art.transform.position = this.mainCover.transform.position + new Vector3(-scaleVector.x, -scaleVector.y, 0) + new Vector3(58, 28, -1);
        // The art starts clear and the prompt at zero scale; Update fades the art in, and
        // AddExperiences scales the prompt to one when leaving is allowed.
        this.art.color = Color.clear;
        this.pressToGo.transform.localScale = Vector3.zero;
    }

    void Update() {
        if (this.active) {
            // Portrait rest positions are recomputed every frame, spread over 72 units from -26:
            // with 4 followers the step is 18, giving x offsets -26, -8, 10 and 28.
            float offset = 72f / followers.Length;
            for (int i = 0; i < this.followers.Length; i++) {
                this.drawers[i].originalPos = this.art.transform.localPosition + new Vector3(-26 + offset * i, -4, -2);
            }

            if (this.a < maxA) {
                this.a += unit.dt() * fadeSpeed;
                // The clamp makes the art alpha a/maxA end at exactly 1.
                if (this.a > maxA) {
                    this.a = maxA;
                }
            }

            switch (whichText) {
                case 0:
                    if (victoryName.done) {
                        kills.SetText("KILLS: " + manager.inst.kills, 1);
                        whichText = 1;
                    }
                    break;
                case 1:
                    if (kills.done) {
                        gold.SetText("SILVER EARNED: " + manager.inst.silver, 1);
                        whichText = 2;
                        // Silver is added to the caravan once, because whichText moves past 1 in
                        // the same step.
                        fgm.GetCaravan().silver += manager.inst.silver;
                    }
                    break;
                case 2:
                    if (gold.done) {
                        // Without an exit_victory instance the line reads N/A; otherwise it shows
                        // the floored share of team 1 units that are alive and never spotted the
                        // allies: 3 of 8 gives floor(37.5) = 37%.
                        if (exit_victory.inst == null || exit_victory.inst.gameObject == null) {
                            stealth.SetText("STEALTH: N/A", 1);
                        } else {
                            stealth.SetText("STEALTH: " + Mathf.FloorToInt(1f * this.GetStealthed() / GetTotalEnemies() * 100) + "%", 1);
                        }
                        whichText = 3;
                    }
                    break;
                case 3:
                    if (stealth.done) {
                        int stealthExperience = StealthExperience();
                        // Stealth experience joins the shared unit.allyExp before the total is
                        // shown, so the displayed figure already includes it.
                        unit.allyExp += stealthExperience;
                        totalEx.SetText("EXPERIENCE: " + unit.allyExp, 1);
                        whichText = 4;
                        // whichText moves to 4 before the coroutine starts, so AddExperiences is
                        // started only once.
                        StartCoroutine(this.AddExperiences());
                        break;
                    }
                    break;
            }
        }

        // This repeats each frame until loadingScreen.isLoading turns true; the destination
        // defaults to abbolMap with castle on, unless a nextLevelOverride supplies the level name
        // and flags.
        if (this.saveOrNot && !loadingScreen.isLoading) {
            fgm.inst.justWon = true;
            string nextLevel = "abbolMap";
            bool castle = true;
            bool fast = false;
            if (nextLevelOverride.inst != null) {
                nextLevel = nextLevelOverride.inst.nextLevelString;
                castle = nextLevelOverride.inst.castle;
                fast = nextLevelOverride.inst.fast;
            }
            victoryProgression.IncorporateChanges();

            fgm.GetCaravan().Victory();

            loadingScreen.LoadLevel(-1, nextLevel, 0, castle, fast);
            musicPlayer.FadeAllOut(1);
        }

        // Input is accepted only after AddExperiences has set waitingToLeave, and only once, since
        // saveOrNot then stays true; emptying the prompt text hides it.
        if (this.waitingToLeave && !this.saveOrNot) {
            if (Input.anyKeyDown || FInput.GetMouseButtonDown(0) || debugSpeedPlayer.HITTINGBUTTONS) {
                this.saveOrNot = true;
                this.pressToGo.GetComponent<TextMesh>().text = string.Empty;
            }
        }


        // Colors are written every frame even while inactive, so with a still at 0 the covers and
        // art stay invisible until FadeIn.
        mainCover.color = new Color(coverColor.r, coverColor.g, coverColor.b, this.a);
        art.color = new Color(1, 1, 1, this.a / maxA);
        backCover.color = new Color(coverColor.r, coverColor.g, coverColor.b, this.a);
    }

    /// <summary>
    /// Sums CalcExperience over living team 1 units that never spotted the allies, scaled by 0.25
    /// plus 0.75 times their share of all team 1 units: 2 of 8 gives 0.4375. The sum is rounded up.
    /// </summary>
    int StealthExperience() {
        float percentStealthed = 1f * this.GetStealthed() / GetTotalEnemies();
        float stealthMultiplier = .25f + percentStealthed * .75f;

        float experience = 0;
        foreach (unit u in manager.allUnits) {
            if (u == null) {
                continue;
            }
            if (u.team != 1) {
                continue;
            }
            if (!u.Dead() && u.hasNotSpottedAllies) {
                experience += u.CalcExperience(null, u, true) * stealthMultiplier;
            }
        }

        return Mathf.CeilToInt(experience);
    }

    int GetStealthed() {
        int stealthed = 0;
        foreach (unit u in manager.allUnits) {
            if (u == null) {
                continue;
            }
            if (u.team != 1) {
                continue;
            }
            if (!u.Dead() && u.hasNotSpottedAllies) {
                stealthed++;
            }
        }
        return stealthed;
    }

    /// <summary>
    /// This counts every non-null team 1 unit, dead or alive, and serves as the denominator for
    /// both stealth figures.
    /// </summary>
    int GetTotalEnemies() {
        int enemies = 0;
        foreach (unit u in manager.allUnits) {
            if (u == null) {
                continue;
            }
            if (u.team != 1) {
                continue;
            }
            enemies++;
        }
        return enemies;
    }

    public int GetExperiences() {
        int all = unit.allyExp;
        return all;
    }

    public int FollowersAlive() {
        int count = 0;
        for (int i = 0; i < this.followers.Length; i++) {
            if (!this.followers[i].dead) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Progress advances only when the stored nextLevel equals currentLevel: a stored 3 with
    /// currentLevel 3 becomes 4, while any other value, including the -1 default for a missing key,
    /// is left alone.
    /// </summary>
    public void StartUp() {
        if (PlayerPrefs.GetInt("nextLevel", -1) == this.currentLevel) {
            PlayerPrefs.SetInt("nextLevel", this.currentLevel + 1);
        }
        this.transform.position = new Vector3(0, 0, -100);
        // Scale is rerun so the layout follows the camera size at the moment the screen opens.
        this.Scale();
        this.whichText = 0;
        this.FadeIn();
        string victoryString = "VICTORY";
        if (mapInfo.inst != null) {
            victoryString = mapInfo.inst.name;
        }
        this.victoryName.SetText(victoryString, 1);

        // Followers are copied from spawnAllies into an array; with no list and a
        // nextLevelOverride present, the screen loads that level and destroys itself instead of
        // showing results.
        this.followers = spawnAllies.followers == null ? null : spawnAllies.followers.ToArray();
        
        Vector3 s = mainCover.transform.localScale;

        if (followers == null) {
            if (nextLevelOverride.inst != null) {
                loadingScreen.LoadLevel(-1, nextLevelOverride.inst.nextLevelString, 0, true, false);
                this.active = false;
                Destroy(gameObject);
                return;
            }
        }
        // drawers and cards share follower indexes, which Update and AddExperiences rely on.
        this.drawers = new manDrawer[this.followers.Length];
        this.cards = new charCard_postBattle[this.followers.Length];
        for (int i = 0; i < this.followers.Length; i++) {
            float offset = 73f / this.followers.Length;
            GameObject man = Instantiate(this.manDraw, this.art.transform.position + new Vector3(-18 + offset * i, -5, -2), Quaternion.identity);
            GameObject c = Instantiate(card);
            // Cards step 38 units rightward from 131 past the cover's left offset, so the first
            // three sit at 131, 169 and 207.
            float d = 131 + 38 * i;
            c.transform.position = this.mainCover.transform.position + new Vector3(-s.x, -s.y + 43, -2) + new Vector3(d, 0, 0);
            c.transform.parent = this.transform;
            this.cards[i] = c.GetComponent<charCard_postBattle>();
            float dir = s.x * 2 - 48;
            man.GetComponent<manDrawer>().SetMan(this.followers[i]);
            man.transform.parent = this.transform;
            man.transform.localPosition = this.art.transform.localPosition + new Vector3(-18 + offset * i, 12, -2);
            this.cards[i].SetMan(this.followers[i], manager.GetTeamColor(0, true));
            this.drawers[i] = man.GetComponent<manDrawer>();
            drawers[i].currentState = 2;
            drawers[i].SetColor(manager.GetTeamColor(player.Team()));
            this.drawers[i].transform.localPosition = this.art.transform.localPosition + new Vector3(-18 + offset * i, 12, -2);
            // Portraits are created inactive in state 2 and tinted with the player's team colour.
            man.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the same layout from currentGame instead of spawnAllies, with the hero in slot 0 and
    /// follower i-1 in each later slot, so both arrays are one longer than the follower list; it
    /// leaves nextLevel unchanged and keeps portraits active.
    /// </summary>
    public void StartUpOld() {
        this.Scale();
        this.whichText = 0;
        this.hero = currentGame.GetHero();
        this.FadeIn();
        string victoryString = "VICTORY";
        if (mapInfo.inst != null) {
            victoryString = mapInfo.inst.name.ToUpper();
        }
        this.victoryName.SetText(victoryString, 1);

        this.followers = currentGame.GetFollowers();

        Vector3 s = mainCover.transform.localScale;
        this.drawers = new manDrawer[this.followers.Length + 1];
        this.cards = new charCard_postBattle[this.followers.Length + 1];
        for (int i = 0; i < this.followers.Length + 1; i++) {
            GameObject man = Instantiate(this.manDraw);
            GameObject c = Instantiate(card);
            float d = 131 + 38 * i;
            c.transform.position = this.mainCover.transform.position + new Vector3(-s.x, -s.y + 43, -2) + new Vector3(d, 0, 0);
            c.transform.parent = this.transform;
            this.cards[i] = c.GetComponent<charCard_postBattle>();
            float dir = s.x * 2 - 48;
            float offset = 73f / this.followers.Length;
            man.transform.position = this.mainCover.transform.position + new Vector3(-s.x + 3, -s.y + 12, -2) + new Vector3(18 + offset * i, 12, 0);
            if (i == 0) {
                man.GetComponent<manDrawer>().SetMan(this.hero);
                cards[i].SetMan(this.hero, manager.GetTeamColor(0));
            } else {
                man.GetComponent<manDrawer>().SetMan(this.followers[i - 1]);
                cards[i].SetMan(this.followers[i - 1], manager.GetTeamColor(0));
            }
            this.drawers[i] = man.GetComponent<manDrawer>();
            drawers[i].currentState = 2;
            drawers[i].SetColor(manager.GetTeamColor(player.Team()));
            this.drawers[i].transform.parent = this.transform;
        }
    }

    /// <summary>
    /// After a 0.7 second delay, each follower in turn gets the whole of unit.allyExp, or 0 if
    /// dead, through its card's AddExperience coroutine, which is awaited before moving on; with
    /// betweenAdditions at 0 the timer stays negative, so each later follower starts as soon as the
    /// previous card finishes.
    /// </summary>
    public IEnumerator AddExperiences() {
        float exTimer = .7f;
        float betweenAdditions = 0f;

        for (int i = 0; i < this.followers.Length;) {
            exTimer -= unit.dt();
            if (exTimer < 0) {
                int experience = 0;
                experience = Mathf.CeilToInt(unit.allyExp);
                if (followers[i].dead) {
                    experience = 0;
                }
                // The experience queue is reset for every follower, dead ones included, before its
                // card animates.
                followers[i].ExperienceQueueReset();
                exTimer += betweenAdditions;
                yield return StartCoroutine(cards[i].AddExperience(experience, this.drawers[i].transform.position + new Vector3(1, 14, 0)));
                i++;
            }

            yield return true;
        }

        // A one second pause follows the last card before the leave prompt appears.
        float timer = 1;

        while (timer > 0) {
            timer -= unit.dt();
            yield return true;
        }

        pressToGo.transform.localScale = Vector3.one;
        // Setting waitingToLeave is what lets Update accept the key or click that leaves the
        // screen.
        waitingToLeave = true;

        yield return true;
    }

    public void FadeIn() {
        // Setting active starts both the fade and the text sequence in Update.
        this.active = true;
    }
}
