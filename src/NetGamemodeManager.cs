/*
 * Implements the gamemode layer for networked matches: a base Gamemode with virtual hooks that run
 * at each phase (map setup, starting units, pre-planning, planning, acting and the per-phase fixed
 * updates), a static factory keyed by lowercased mode name, and four concrete modes. Initialize
 * stores the match info, builds the mode (Checkmate when the name is unknown) and then hands it
 * the seed. Modes report results by writing outcome_status, which NetGameOverlay turns into
 * "victory" or "eliminated" text. Checkmate and Coop_Holdout keep turn counters they save and
 * restore as two QuickSerializedEntity ints, and both scan a capture point created at the map
 * center.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//
// IMPLEMENTATION NOTES:
// ---------------------
// In the future, if you'd like to implement a new gamemode, the easy way to do it is via
// the NetGamemodeManager. The basic stuff for a new gamemode is to create a class that
// extends NetGamemodeManager.Gamemode and add that gamemode class as a case
// in the GetGamemode function in the manager.
//
// CURRENT CAPABILITIES:
// ---------------------
// The CheckmateCapturePoint, which is present at the crater of the Checkmate map,
// uses ownership checks to provide a turn counter / timer to the Checkmate gamemode.
//
public class NetGamemodeManager
{

    //
    //
    // This class is the base class that gamemode structures extend.
    // Extend this to create your gamemode logic, then add it to the factory.
    //
    //

    public class Gamemode
    {


        /// <summary>
        /// Empty means undecided. The modes here write only "victory" or "eliminated".
        /// </summary>
        public string outcome_status = string.Empty;

        /// <summary>
        /// Read only by Coop_Holdout, which reports elimination only while this is false.
        /// </summary>
        public bool outcome_reported = false;

        /// <summary>
        /// Assigned by Initialize after the constructor returns, so constructors always see 0 here.
        /// </summary>
        public int seed = 0;

        public int power_level = 300;
        /// <summary>
        /// Guards __Init so that calling it twice does not replace a tip list that is already
        /// filled.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Stays null until __Init runs; JoinGame checks for null before showing tips.
        /// </summary>
        public List<Tip> tips_on_join  = null;
        /// <summary>
        /// Forms part of the preference key that hides the tutorial, so each mode remembers its own
        /// "don't show again" choice.
        /// </summary>
        protected string name = string.Empty;

        public Gamemode()
        {

        }

        /// <summary>
        /// Subclass constructors must call this before adding tips; otherwise tips_on_join is still
        /// null and Add throws NullReferenceException.
        /// </summary>
        protected void __Init()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            tips_on_join = new List<Tip>();
            
        }

        public static int NumPlayers()
        {
            return NetGamesClient.GET_REQ_PLAYERS();
        }

        public virtual void Alter_StartingUnits( List<man> m)
        {
            

        }

        public virtual void Alter_Map()
        {

        }
        public virtual void PlanningPhase(int turn)
        {

        }
        public virtual void PrePlanningPhase(int turn)
        {

        }
        public virtual void ActingPhase(int turn)
        {

        }

        public virtual void PlanningFixedUpdate(int turn)
        {

        }
        public virtual void ActingFixedUpdate(int turn)
        {
            
        }

        //
        // The below function is called when the player joins the game.
        //
        public void JoinGame()
        {
            // For Checkmate this builds the key "Hide_Tutorial_For_Checkmate". The checkbox below
            // writes to the same key, so ticking it suppresses the tips on later joins.
            string hide_tut_string = "Hide_Tutorial_For_" + name;
            if (fgm.GetPref(hide_tut_string))
            {
                // do nothing
            }
            else if (tips_on_join != null && tips_on_join.Count > 0)
            {
                Tooltip.SetImportant(tips_on_join, true, true);
                Tooltip.inst.ConfigureCheckbox("Don't show this again", hide_tut_string, false);
            }

            // Runs whether or not the tips were shown, so subclass join logic never depends on the
            // tutorial preference.
            _JoinGame();
        }
        protected virtual void _JoinGame()
        {

        }

        /// <summary>
        /// Defaults to the origin; Checkmate overrides this to point at the local lord.
        /// </summary>
        public virtual Vector2 CameraPositionOfInterest()
        {
            return Vector2.zero;
        }

        /// <summary>
        /// By default nothing is saved; subclasses that override this must read back the same
        /// layout in ReadFromSerializedEntity.
        /// </summary>
        public virtual QuickSerializedEntity WriteToSerializedEntity()
        {
            return new QuickSerializedEntity();
        }
        public virtual void ReadFromSerializedEntity(QuickSerializedEntity se)
        {

        }
    }


    //
    //
    // This is where clients go to initialize their active gamemode.
    // A lot of this will be static functionality that can be used within the level
    // to help drive things.
    //
    //
    public static Gamemode current;
    public static Net_Match_Info match;
    /// <summary>
    /// Clears current before the factory call and falls back to Checkmate for unrecognised names.
    /// The seed is set afterwards because constructors cannot take it.
    /// </summary>
    public static void Initialize(Net_Match_Info nmi, int seed)
    {
        match = nmi;

        current = null;

        current = GetGamemode(nmi.gamemode);

        if (current == null)
        {
            // default
            current = new Checkmate();
        }
        current.seed = seed;
    }

    /// <summary>
    /// Matching is case-insensitive through ToLower, but the rest must match exactly, including the
    /// colon and space in "coop: holdout". A null name throws NullReferenceException, and an
    /// unknown name returns null.
    /// </summary>
    public static Gamemode GetGamemode(string gamename)
    {
        switch (gamename.ToLower())
        {
            case "checkmate":
                return new Checkmate();
            case "freeplay":
                return new FreePlay();
            case "coop: holdout":
                return new Coop_Holdout();
            case "elimination":
                return new Elimination();
        }
        return null;
    }


    public class Checkmate : Gamemode
    {
        public Checkmate()
        {
            // Must run before the Add calls, because tips_on_join is null until __Init creates it.
            __Init();
            power_level = 300;
            name = "Checkmate";
            tips_on_join.Add(new Tip("Checkmate", "In this gamemode, each player controls a LORD.\nThe LORD is a slower and weaker unit with large stature." ));
            tips_on_join.Add(new Tip("Checkmate", "Slay the enemy LORD to win."));
            tips_on_join.Add(new Tip("Checkmate", "Alternatively, occupy the CAPTURE POINT with your LORD for three complete turns to win."));
        }
        /// <summary>
        /// Resets only the occupancy scratch values. CURRENT_CONTESTER and TURNS_HELD are left
        /// alone so values restored by ReadFromSerializedEntity survive map setup.
        /// </summary>
        public override void Alter_Map()
        {
            // reset state
            OCCUPYING_TEAM_CHECK = -1;
            CAPTURE_POINT_OCCUPYING_TEAM = -1;
            
                // The capture point is created at most once and placed at the map center; later
                // calls reuse the existing instance.
                if (CheckmateCapturePoint.inst == null)
                {
                    GameObject cpoint = tools.CreateFromResources("CheckmateCapturePoint");
                    cpoint.transform.position = NetGamesMap.inst.Center();
                }

                CheckOccupyingTeam();
        }

        /// <summary>
        /// With fewer than two ints the current counters are kept. Index 0 is the contester and
        /// index 1 is the turns held, matching WriteToSerializedEntity.
        /// </summary>
        public override void ReadFromSerializedEntity(QuickSerializedEntity qse)
        {
            if (qse.ints.Count < 2)
            {
                return;
            }
            CURRENT_CONTESTER = qse.Int(0);
            TURNS_HELD = qse.Int(1);

        }

        public override QuickSerializedEntity WriteToSerializedEntity()
        {
            QuickSerializedEntity qse = new QuickSerializedEntity();
            qse.Int(0, true, CURRENT_CONTESTER);
            qse.Int(1, true, TURNS_HELD);
            return qse;
        }

        /// <summary>
        /// Takes the acting-phase snapshot of who holds the point. An empty point (-1) or a
        /// contested one (-2) shows no crown. A lord from a new team restarts the count at 0 and
        /// takes over as contester, so PlanningPhase's increment brings it to 1.
        /// </summary>
        public override void ActingPhase(int turn)
        {
          
            if (CheckmateCapturePoint.inst == null)
            {
                GameObject cpoint = tools.CreateFromResources("CheckmateCapturePoint");
                cpoint.transform.position = NetGamesMap.inst.Center();
            }
            OCCUPYING_TEAM_CHECK = CheckOccupyingTeam();
            if (OCCUPYING_TEAM_CHECK < 0)
            {
                CheckmateCapturePoint.inst.crownsize = 0;
            }
            else
            {
                if (OCCUPYING_TEAM_CHECK != CURRENT_CONTESTER)
                {
                    TURNS_HELD = 0;
                    CURRENT_CONTESTER = OCCUPYING_TEAM_CHECK;
                    CheckmateCapturePoint.inst.crownsize = 0;
                }
                else
                {
                    CheckmateCapturePoint.inst.crownsize = TURNS_HELD;
                }
            }
            Debug.Log("ACTING PHASE TEAM CHECK " + OCCUPYING_TEAM_CHECK);
        }

        /// <summary>
        /// Only a lord can claim the point; non-lord units seen before any lord are ignored. Once a
        /// team is set, any unit of another team, lord or not, makes the result -2, and -2 then
        /// sticks. Example: soldier of team 1, lord of team 0, soldier of team 1 gives -1, then 0,
        /// then -2. The result is also pushed to the capture point for display.
        /// </summary>
        private int CheckOccupyingTeam()
        {
            List<unit> c_units = CheckmateCapturePoint.inst.QueryUnitsInPoint();
            CAPTURE_POINT_OCCUPYING_TEAM = -1;
            for (int i = 0; i < c_units.Count; i++)
            {
                unit u = c_units[i];
                if (CAPTURE_POINT_OCCUPYING_TEAM == -1 && u.repMan.special.Equals("lord"))
                {
                    CAPTURE_POINT_OCCUPYING_TEAM = u.team;
                }
                else if (CAPTURE_POINT_OCCUPYING_TEAM != u.team && CAPTURE_POINT_OCCUPYING_TEAM >= 0)
                {
                    CAPTURE_POINT_OCCUPYING_TEAM = -2;
                }
                
            }
            CheckmateCapturePoint.inst.team_occupying = CAPTURE_POINT_OCCUPYING_TEAM;
            return CAPTURE_POINT_OCCUPYING_TEAM;
        }

        /// <summary>
        /// Counts turns from the OCCUPYING_TEAM_CHECK snapshot, not from the fresh scan on the next
        /// line. ActingFixedUpdate sets that snapshot to -1 if occupancy changed during the turn,
        /// so this planning phase adds nothing.
        /// </summary>
        public override void PlanningPhase(int turn)
        {

            if (NetGamesMap.inst == null)
            {
                return;
            }

                if (CheckmateCapturePoint.inst == null)
                {
                    GameObject cpoint = tools.CreateFromResources("CheckmateCapturePoint");
                    cpoint.transform.position = NetGamesMap.inst.Center();
                }

                
                    CheckmateCapturePoint.inst.team_occupying = CheckOccupyingTeam();

                
                CheckmateCapturePoint.inst.crownsize = TURNS_HELD;

                if (OCCUPYING_TEAM_CHECK >= 0 && outcome_status.Equals(string.Empty))
                {
                    if (CURRENT_CONTESTER == OCCUPYING_TEAM_CHECK)
                    {
                        // A team holding the point across three planning phases goes 1, 2, 3. The
                        // first two show "2 TURNS" and "1 TURNS" banners, and the third ends the
                        // match.
                        TURNS_HELD++;
                    }
                    else
                    {
                        CURRENT_CONTESTER = OCCUPYING_TEAM_CHECK;
                        TURNS_HELD = 1;
                    }
                    CheckmateCapturePoint.inst.crownsize = TURNS_HELD;
                    // At three turns the match is decided from the local view. If the local team
                    // held the point it wins; if any other team did, the local player is
                    // eliminated.
                    if (TURNS_HELD >= 3)
                    {
                        if (OCCUPYING_TEAM_CHECK == player.Team())
                        {
                            outcome_status = "victory";
                        }
                        else
                        {
                            outcome_status = "eliminated";
                        }
                    }
                    else
                    {
                        if (OCCUPYING_TEAM_CHECK == player.Team())
                        {
                            fgm.inst.StartCoroutine(EntranceCard.GetEntranceCard().ImpactDisplay(string.Empty + (3 - TURNS_HELD) + " TURNS TO WIN", 1.0f, true, true));
                        }
                        else
                        {
                            fgm.inst.StartCoroutine(EntranceCard.GetEntranceCard().ImpactDisplay(string.Empty + (3 - TURNS_HELD) + " TURNS TO LOSE", 1.0f, true, true));
                        }
                    }
                }
                // Refreshes the capture point's displayed occupant after the turn count has been
                // updated.
                CheckOccupyingTeam();
        }

        /// <summary>
        /// Returns the position of the first local-team lord in AllUnits order, whether or not it
        /// is dead, or the origin if none is found.
        /// </summary>
        public override Vector2 CameraPositionOfInterest()
        {
            // try to find your lord
            foreach( unit u in manager.AllUnits())
            {
                if (u == null)
                {
                    continue;
                }
                if (u.team != player.Team())
                {
                    continue;
                }
                if (u.repMan != null && u.repMan.special.Equals("lord"))
                {
                    return u.transform.position;
                }
            }
            return Vector2.zero; 
        }

        /// <summary>
        /// Appends one lord to the starting roster. The stat assignments come after the generation
        /// calls, so they take precedence over anything those calls set for the same fields.
        /// </summary>
        public override void Alter_StartingUnits(List<man> m)
        {
            // checkmate: add a lord to the starting units
            man lord = new man();
            lord.seed = seed;
            lord.GenerateRandom = true;
            lord.KickStart();
            lord.customTorsoCallString = "lord";
            lord.LoadFromCustomTorsoCallString();
            lord.name = "Lord";
            lord.special = "lord";
            lord.level = 10;
            lord.extraHeight = 2;
            lord.strength = 1;
            lord.speed = -2;
            lord.vitality = 5;
            lord.range = 1;

            m.Add(lord);
        }
        /// <summary>
        /// Team currently building up held turns, or -1 before any lord has claimed the point;
        /// saved and restored with TURNS_HELD.
        /// </summary>
        int CURRENT_CONTESTER = -1;
        int TURNS_HELD = 0;
        /// <summary>
        /// Scratch result of the most recent scan: a team index, -1 for empty or -2 for contested.
        /// </summary>
        int CAPTURE_POINT_OCCUPYING_TEAM = -1;
        /// <summary>
        /// Snapshot taken in ActingPhase and set to -1 when a later fixed-update scan disagrees,
        /// which stops that turn from counting.
        /// </summary>
        int OCCUPYING_TEAM_CHECK = -1;

        public override void ActingFixedUpdate(int turn)
        {
            // Sized to cover the local team and every unit's team, with at least two slots.
            int max_team = Mathf.Max(1, player.Team());
            foreach (unit mu in manager.AllUnits())
            {
                if (mu != null && mu.team > max_team)
                {
                    max_team = mu.team;
                }
            }
            // For example, with a local team of 0 and units on teams 0 to 3, max_team is 3 and the
            // array has four slots indexed by team.
            bool[] lords_alive = new bool[max_team + 1];
            int active_teams = lords_alive.Length;
            int num_lords = 0;

            // No win or loss is judged on turn 0 or earlier.
            if (turn > 0)
            {
                for (int i = 0; i < manager.AllUnits().Length; i++)
                {
                    unit u = manager.AllUnits()[i];
                    if (u == null)
                    {
                        continue;
                    }
                    if (u.repMan.special.Equals("lord"))
                    {
                        num_lords += 1;
                        bool is_alive = !u.Dead();
                        if (!is_alive && lords_alive[u.team])
                        {
                            active_teams -= 1;
                        }
                        else if (is_alive)
                        {
                            active_teams += 1;
                        }
                        // Teams with no living lord stay false, including teams that never had a
                        // lord.
                        if (!u.dead)
                        {
                            lords_alive[u.team] = true;
                        }
                        
                    }
                }

                // The num_lords check leaves the match undecided when no lords exist at all. A
                // live local lord wins only when no other team has a live lord; a missing or dead
                // local lord means elimination.
                if(outcome_status.Equals(string.Empty) && num_lords > 0)
                {
                    if (lords_alive[player.Team()])
                    {
                        // check if any of the other lords is alive
                        bool found_false = false;
                        for (int i = 0; i < lords_alive.Length; i++)
                        {
                            if (i != player.Team())
                            {
                                found_false |= lords_alive[i];
                            }
                        }
                        if (!found_false)
                        {
                            outcome_status = "victory";
                        }
                    }
                    else
                    {
                        outcome_status = "eliminated";
                    }

                }


            }
            // While undecided, a snapshot team that no longer matches the live scan is set to -1
            // for the rest of the turn. Once it is -1, later scans only refresh the display until
            // the next ActingPhase.
            if (outcome_status.Equals(string.Empty))
            {
                if (OCCUPYING_TEAM_CHECK >= 0)
                {
                    int t = CheckOccupyingTeam();
                    if (t != OCCUPYING_TEAM_CHECK)
                    {
                        OCCUPYING_TEAM_CHECK = -1;
                    }
                }
                else
                {
                    CheckOccupyingTeam();
                }
            }
        }
    }
    public class Coop_Holdout : Gamemode
    {
        public Coop_Holdout()
        {
            power_level = 300;
            __Init();
            name = "Co-op: Holdout";
            tips_on_join.Add(new Tip("Co-op: Holdout", "Leagues of enemies (red) will spawn around the level over time."));
            tips_on_join.Add(new Tip("Co-op: Holdout", "Defeat as many enemies as you can."));
            tips_on_join.Add(new Tip("Co-op: Holdout", "If enemies occupy the center circle uncontested, you lose."));
        }

        /// <summary>
        /// Tier index 0 gives basic troops, 1 elites and 2 knights; any other power throws
        /// ArgumentOutOfRangeException. The call reseeds Unity's global random, so a given seed
        /// always gives the same pick, and every later UnityEngine.Random call continues from this
        /// state.
        /// </summary>
        private EnemyType GetEnemyType(int power, int seed)
        {
            UnityEngine.Random.InitState(seed);
            List<EnemyType[]> hierarchy = new List<EnemyType[]>();

            EnemyType[] set_0 = new EnemyType[]
                {
                EnemyType.Archer,
                EnemyType.Soldier,
                EnemyType.Swordsman
                };
            EnemyType[] set_1 = new EnemyType[]
                {
                EnemyType.Elite_Archer,
                EnemyType.Elite_Soldier,
                EnemyType.Elite_Swordsman
                };
            EnemyType[] set_2 = new EnemyType[]
                {
                EnemyType.Black_Knight,
                EnemyType.Coal_Knight,
                EnemyType.Stone_Knight
                };

            hierarchy.Add(set_0);
            hierarchy.Add(set_1);
            hierarchy.Add(set_2);

            return hierarchy[power][UnityEngine.Random.Range(0, hierarchy[power].Length)];

        }

        /// <summary>
        /// The 64-unit radius is applied only when the point is created here; an existing point
        /// keeps its radius.
        /// </summary>
        public override void Alter_Map()
        {
            // reset state
            OCCUPYING_TEAM_CHECK = -1;
            CAPTURE_POINT_OCCUPYING_TEAM = -1;

            if (CheckmateCapturePoint.inst == null)
            {
                GameObject cpoint = tools.CreateFromResources("CheckmateCapturePoint");
                cpoint.transform.position = NetGamesMap.inst.Center();
                cpoint.GetComponent<CheckmateCapturePoint>().radius = 64f;
            }

            CheckOccupyingTeam();
        }





        int CAPTURE_POINT_OCCUPYING_TEAM = -1;
        int OCCUPYING_TEAM_CHECK = -1;

        /// <summary>
        /// Unlike Checkmate, any unit claims the point: the first unit sets the team, and any unit
        /// of another team makes it -2. An empty point gives -1.
        /// </summary>
        private int CheckOccupyingTeam()
        {
            List<unit> c_units = CheckmateCapturePoint.inst.QueryUnitsInPoint();
            CAPTURE_POINT_OCCUPYING_TEAM = -1;
            for (int i = 0; i < c_units.Count; i++)
            {
                unit u = c_units[i];
                if (CAPTURE_POINT_OCCUPYING_TEAM == -1)
                {
                    CAPTURE_POINT_OCCUPYING_TEAM = u.team;
                }
                else if (CAPTURE_POINT_OCCUPYING_TEAM != u.team && CAPTURE_POINT_OCCUPYING_TEAM >= 0)
                {
                    CAPTURE_POINT_OCCUPYING_TEAM = -2;
                }

            }
            CheckmateCapturePoint.inst.team_occupying = CAPTURE_POINT_OCCUPYING_TEAM;
            return CAPTURE_POINT_OCCUPYING_TEAM;
        }

        /// <summary>
        /// Team 1 is the enemy team that SpawnUnit assigns. If team 1 holds the point alone at
        /// planning, the local player is eliminated. Every living team-1 unit is also sent back
        /// toward the center each planning phase.
        /// </summary>
        public override void PlanningPhase(int turn)
        {
            CheckOccupyingTeam();

            if(CAPTURE_POINT_OCCUPYING_TEAM == 1 && outcome_reported == false)
            {
                outcome_status = "eliminated";
            }

            for(int i = 0; i < manager.numUnits; i++)
            {
                unit u = manager.AllUnits()[i];
                if (u != null && u.dead == false)
                {
                    if (u.team == 1)
                    {
                        u.investigationTarget = NetGamesMap.inst.Center();
                    }
                }
            }
        }
        

        /// <summary>
        /// Number of waves spawned so far. It also seeds the wave's randomness and increases the
        /// point budget.
        /// </summary>
        int WAVE_NUMBER = 0;
        /// <summary>
        /// Set by ActingPhase when a live enemy is seen. ActingFixedUpdate consumes it so that
        /// "WAVE CLEARED" is announced once per wave.
        /// </summary>
        bool enemies_alive = false;
        /// <summary>
        /// Ignores the turn argument and reads the current turn. A wave spawns when NEXT_WAVE_TURN
        /// equals it and spawn points exist; a future wave shows a countdown instead. For example,
        /// wave turn 7 at turn 5 shows "2 TURNS UNTIL WAVE", and at turn 6 "1 TURN UNTIL WAVE".
        /// </summary>
        public override void PrePlanningPhase(int turn)
        {
            Debug.Log("Pre planning is happening");
            List<GameObject> spawn_points = NetGamesMap.inst.EnemySpawnPoints();
            turn = NetGamesClient.GET_CURRENT_TURN();
            if (spawn_points.Count > 0 && NEXT_WAVE_TURN == turn)
            {
                
                SpawnWave();
                

            }
            else if (NEXT_WAVE_TURN > turn)
            {
                int turns_prior = NEXT_WAVE_TURN - turn;
                string s = " TURNS UNTIL WAVE";
                if (turns_prior == 1)
                {
                    s = " TURN UNTIL WAVE";
                }

                fgm.inst.StartCoroutine(EntranceCard.GetEntranceCard().CalmDisplay( turns_prior.ToString() + s, 1f));
            }
            
        }

        /// <summary>
        /// Needs at least one spawn point. Setting NEXT_WAVE_TURN to -2 first stops repeat spawns
        /// until ActingPhase schedules the next wave. Reseeding with the wave number fixes the
        /// starting spawn point for each wave.
        /// </summary>
        private void SpawnWave()
        {
            NEXT_WAVE_TURN = -2;
            WAVE_NUMBER ++;
            UnityEngine.Random.InitState(WAVE_NUMBER);
            List<GameObject> spawn_points = NetGamesMap.inst.EnemySpawnPoints();
            int point_index = UnityEngine.Random.Range(0, spawn_points.Count);

            int num_players = NetGamemodeManager.Gamemode.NumPlayers();
            int match_point_limit = NetGamesClient.GET_MATCH_POINT_LIMIT();
            int total_points = num_players * match_point_limit;

            // Example: two players with a limit of 300 give 600 total, so wave 1 budgets 2 + 2 + 1
            // * (1 + 1) = 6 points.
            int points_to_spend = 2 + total_points/300 + WAVE_NUMBER * ( 1 + total_points/500);

            int idx = 0;

            while(points_to_spend > 0)
            {
                GameObject spawn = spawn_points[point_index];

                int enemyPower = 0;
                int enemy_cost = 1;
                // Each pick rolls a one-in-four chance of a knight (cost 6) when 6 or more points
                // remain, then a one-in-four chance of an elite (cost 3) when 3 or more remain,
                // and otherwise a basic troop (cost 1). A cost is chosen only when affordable, so
                // the loop ends at exactly zero.
                if (points_to_spend >= 6 && UnityEngine.Random.Range(0, 4) == 0)
                {
                    enemyPower = 2;
                    enemy_cost = 6;
                }
                else if (points_to_spend >= 3 && UnityEngine.Random.Range(0, 4) == 0)
                {
                    enemyPower = 1;
                    enemy_cost = 3;
                }

                points_to_spend -= enemy_cost;

                // The per-unit seed is wave * 100 + index, so wave 2, index 3 gives seed 203 and
                // the id "holdout_002_003". Because GetEnemyType reseeds here, the next tier roll
                // draws from this unit's seed state.
                SpawnUnit(GetEnemyType(enemyPower, WAVE_NUMBER * 100 + idx), spawn, WAVE_NUMBER * 100 + idx, "holdout_" + WAVE_NUMBER.ToString("000") + "_" + idx.ToString("000"));
                idx ++;

                // Cycles through the spawn points round-robin, starting from the randomly chosen
                // one.
                point_index += 1;
                if(point_index >= spawn_points.Count)
                {
                    point_index = 0;
                }

            }

            fgm.inst.StartCoroutine(EntranceCard.GetEntranceCard().ImpactDisplay("WAVE " + WAVE_NUMBER, 1f, true, true));

        }

        /// <summary>
        /// -2 means no wave is scheduled. Starting from -2, ActingPhase schedules the first wave
        /// once the turn reaches 0 with no enemies alive.
        /// </summary>
        int NEXT_WAVE_TURN = -2;
        /// <summary>
        /// Index 0 holds NEXT_WAVE_TURN and index 1 holds WAVE_NUMBER, matching
        /// WriteToSerializedEntity; with fewer than two ints the current values are kept.
        /// </summary>
        public override void ReadFromSerializedEntity(QuickSerializedEntity qse)
        {
            if(qse.ints.Count < 2)
            {
                return;
            }
            NEXT_WAVE_TURN = qse.Int(0);
            WAVE_NUMBER = qse.Int(1);
            Debug.Log("READING " + NEXT_WAVE_TURN);
        }
        public override QuickSerializedEntity WriteToSerializedEntity()
        {
            QuickSerializedEntity qse = new QuickSerializedEntity();
            qse.Int(0, true, NEXT_WAVE_TURN);
            qse.Int(1, true, WAVE_NUMBER);
            return qse;
        }

        /// <summary>
        /// After a spawn, NEXT_WAVE_TURN is -2, so this check runs every acting phase until the
        /// wave is dead. An enemy is any active, living unit with an AI that is not on the local
        /// team. Once none remain, the next wave is set for turn + 2 + min(wave / 2, 5); for
        /// example, wave 4 at turn 10 gives 14.
        /// </summary>
        public override void ActingPhase(int turn)
        {
            
            turn = NetGamesClient.GET_CURRENT_TURN();

            // Once a wave is scheduled, NEXT_WAVE_TURN is at least turn + 2, so this check stays
            // off until that wave has spawned.
            if (turn > NEXT_WAVE_TURN + 1)
            {
                bool all_enemies_dead = true;
                for (int i = 0; i < manager.numUnits; i++)
                {
                    unit u = manager.AllUnits()[i];
                    if(u != null && u.gameObject.activeSelf && u.Dead() == false && u.team != player.Team() && u.currentAI != null)
                    {
                        enemies_alive = true;
                        all_enemies_dead = false;
                    }
                }

                if (all_enemies_dead)
                {
                    NEXT_WAVE_TURN = turn + 2 + Mathf.Clamp(WAVE_NUMBER/2, 0, 5);
                }
            }

        }
        /// <summary>
        /// Rescans only while the flag says enemies were alive, so the "WAVE CLEARED" banner fires
        /// once, on the first fixed update with none left.
        /// </summary>
        public override void ActingFixedUpdate(int turn)
        {
            CheckOccupyingTeam();

            if (enemies_alive)
            {
                enemies_alive = false;
                for (int i = 0; i < manager.numUnits; i++)
                {
                    unit u = manager.AllUnits()[i];
                    if (u != null && u.gameObject.activeSelf && u.Dead() == false && u.team != player.Team() && u.currentAI != null)
                    {
                        enemies_alive = true;
                    }
                }
                if (enemies_alive == false)
                {
                    fgm.inst.StartCoroutine(EntranceCard.GetEntranceCard().ImpactDisplay("WAVE CLEARED", 1f, true, true));
                }
            }
        }

        /// <summary>
        /// Places the unit at a random point within 8 units of the spawn point, using the global
        /// random state, and faces it along the spawn point's up vector. It joins team 1, takes
        /// SpawnWave's id and heads for the map center.
        /// </summary>
        private void SpawnUnit(EnemyType et, GameObject spawnpoint, int seed, string desired_id)
        {
            UnitToSpawn ust = new UnitToSpawn(et, seed);
            ust.position = (SerializedVector3)(spawnpoint.transform.position + (Vector3)UnityEngine.Random.insideUnitCircle * 8f);
            ust.facingLeft = spawnpoint.transform.up.x < 0;
            ust.facingUp = spawnpoint.transform.up.y > 0;
            ust.team = 1;

            
            unit u = ust.Spawn();
            u.override_gsi_id = desired_id;
            u.investigationTarget = NetGamesMap.inst.Center();

        }
    }

    /// <summary>
    /// Overrides no hooks, so outcome_status stays empty and the match never ends on its own.
    /// </summary>
    public class FreePlay : Gamemode
    {
        public FreePlay()
        {
            __Init();
            power_level = 300;
            name = "Free Play";
            tips_on_join.Add(new Tip("Free Play", "This game is in free-play mode."));
            tips_on_join.Add(new Tip("Free Play", "This match has no win/lose conditions."));

        }

    }
    /// <summary>
    /// Counts living units on the local team against all other teams, from turn 0 on. The local
    /// side wins when only it has units and loses when only others do. If both sides or neither
    /// side have units, the result stays undecided.
    /// </summary>
    public class Elimination : Gamemode
    {
        public Elimination()
        {
            __Init();
            power_level = 300;
            name = "Elimination";
            tips_on_join.Add(new Tip("Elimination", "Destroy all enemy units to win."));
        }

        public override void ActingFixedUpdate(int turn)
        {

            int enemy_count = 0;
            int our_count = 0;

            if (turn >= 0)
            {
                for (int i = 0; i < manager.AllUnits().Length; i++)
                {
                    unit u = manager.AllUnits()[i];
                    if (u == null || u.Dead())
                    {
                        continue;
                    }
                    if(u.team == player.Team())
                    {
                        our_count += 1;
                    }
                    else
                    {
                        enemy_count += 1;
                    }
                    
                }

                if (outcome_status.Equals(string.Empty))
                {
                    if (our_count > 0 && enemy_count <= 0)
                    {
                        outcome_status = "victory";
                    }
                    else if (our_count <= 0 && enemy_count > 0)
                    {
                        outcome_status = "eliminated";
                    }

                }


            }
        }
    }
}
