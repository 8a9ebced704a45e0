/*
 * Runs the online multiplayer client as one MonoBehaviour state machine: a root coroutine reads
 * the integer go_to and runs the matching screen coroutine (connection check, login or
 * registration, lobby, match creation, party drafting, match, profile) until that screen sets
 * go_to and returns. Screens reach the web server through NetIO request enumerators that are
 * stepped once per frame and then judged by GoodToGo. A match's progress is rebuilt from the
 * server's state list, where ProcessStateList derives CURRENT_TURN, NEXT_STATE_TO_SUBMIT and
 * HAS_STATES_FOR_EXECUTE. TO_DO and the match loop read those three values to choose between
 * drafting, resting, ordering, waiting and compiling. Static getters expose the single instance's
 * player and match data, returning fixed defaults while no instance is registered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;
using TMPro;

using Random = UnityEngine.Random;

using System.Xml.Serialization;
using System.Threading;
using System;

public class NetGamesClient : MonoBehaviour
{
    public static readonly bool DEBUG_DONT_REQUIRE_RESTSTATES = true;
    /// <summary>
    /// Any non-empty value set from elsewhere makes Update start RefreshUnlocks with it as the key
    /// and then clear it, so each assignment triggers exactly one request.
    /// </summary>
    public static string REFRESH_EQUIPMENT = string.Empty;
    /// <summary>
    /// Replaced with a new list at login whenever the response has banned_items; ItemIsUsable
    /// compares item type names against these entries.
    /// </summary>
    public static List<string> SERVER_BANNED_ITEMS = new List<string>();
    /// <summary>
    /// Replaced at login from banned_jobs; JobIsBanned compares the job's enum name, so entries
    /// must use the same spelling as the fjob values.
    /// </summary>
    public static List<string> SERVER_BANNED_JOBS= new List<string>();


    /// <summary>
    /// Rebuilt as a new list from item_unlocks both at login and in RefreshUnlocks; a response
    /// without that field leaves the previous list in place.
    /// </summary>
    public static List<string> USER_UNLOCKED_ITEMS = new List<string>();

    /// <summary>
    /// Holds a display name to look up; Update fetches and shows that profile, then clears it, but
    /// leaves it queued while go_to is 3 and the manager is in state 1.
    /// </summary>
    public static string PROFILE_TO_VIEW = string.Empty;

    /// <summary>
    /// -1 means no replay is pending. When it is 0 or more and below CURRENT_TURN, the match loop
    /// replays each turn from it up to CURRENT_TURN - 1 and then resets it to -1; GET_PLAYING_TURN
    /// reports it while a replay runs.
    /// </summary>
    public static int DO_REPLAY_FOR_TURN = -1;

    /// <summary>
    /// True only while the player is placing units for their first-turn draft in Rtn_03_Match;
    /// cleared once the draft submit is attempted or when no draft is owed.
    /// </summary>
    public static bool inmatch_preparing = false;

    /// <summary>
    /// Filled by PostGame when auto_join is set; Rtn_01_CreateMatch joins this match and then
    /// clears it, and falls back to the lobby if it stays null.
    /// </summary>
    private Net_Match_Info GAME_TO_JOIN;

    /// <summary>
    /// The three timeout parts stay -1 until ConfigureGameListButton first finds server policies;
    /// they are then added to each match's last update time to set its countdown.
    /// </summary>
    private static int timeout_days = -1;
    private static int timeout_hours = -1;
    private static int timeout_minutes = -1;

    /// <summary>
    /// Ends the test battle loop in Rtn_02a_TestTeam when set; that routine clears it both before
    /// the loop starts and after it exits.
    /// </summary>
    public static bool EXIT_TEST = false;

    /// <summary>
    /// A non-empty value makes Rtn_All skip the connection screen and makes the login form submit
    /// at once with this value as the email; the login request clears it so it is used once.
    /// </summary>
    public static string DEBUG_LOGIN = string.Empty;

    /// <summary>
    /// SetPrevents turns each value into a full set of PreventGameActions flags; see that method
    /// for the table.
    /// </summary>
    private enum PreventType { MENU_STATIC, INBATTLE_WAITING, INBATTLE_ORDERING, INBATTLE_ONLYEXECUTE, INTEST }

    /// <summary>
    /// Captures the board before net replays run so it can be replayed at turn -1 afterwards to
    /// bring back the present position; Rtn_03d_Destruct clears it with the other match data.
    /// </summary>
    gameState CURRENT_TURN_CACHE;

    private Net_Match_Info CURRENT_MATCH;
    private NetGamesMap CURRENT_MAP;

    /// <summary>
    /// Queue of "kind:body" strings collected at login; the lobby removes them from the front and
    /// shows each through DoNotification before continuing.
    /// </summary>
    private List<string> notifications = new List<string>();

    public void Log(string s)
    {
        fgm_console.Log(s);
    }
    /// <summary>
    /// Only entries whose text contains a colon are kept, because DoNotification splits on ':' and
    /// reads the part after it for announcements; null entries are skipped.
    /// </summary>
    void AddNotifications(List<JSONObject> jso)
    {
        for(int i = 0; i < jso.Count; i ++)
        {
            if(jso[i] == null)
                continue;

            string prime = NetIO.JSOString(jso[i]);

            if(prime.Contains(":") && true) {
                notifications.Add(prime);
            }
        }
    }

    /// <summary>
    /// Set by ProcessStateList when every required player has sent a draft (turn -1) or orders
    /// (later turns) for CURRENT_TURN; TO_DO and the match loop then offer start or execute, and
    /// the loop clears it after advancing.
    /// </summary>
    private bool HAS_STATES_FOR_EXECUTE = false;

    /// <summary>
    /// An item name is usable unless it appears in the server ban list; the unlock list is not
    /// consulted by this overload.
    /// </summary>
    public static bool ItemIsUsable(string e)
    {
        return !SERVER_BANNED_ITEMS.Contains(e);
    }
    /// <summary>
    /// A null item or a null unlock list gives false, while a null ban list gives true, before the
    /// name test runs.
    /// </summary>
    public static bool ItemIsUsable(battleEquipable be)
    {
        if(be == null)
            return false;

        if(USER_UNLOCKED_ITEMS == null)
            return false;

        if(SERVER_BANNED_ITEMS == null)
            return true;

        // Concatenating with an empty string calls Type.ToString, which yields the
        // namespace-qualified type name, so ban entries only match in that form.
        return ItemIsUsable(be.GetType() + string.Empty);
    }
    /// <summary>
    /// fjob.NONE is never banned and a null ban list bans nothing; otherwise the job's enum name is
    /// looked up in the list.
    /// </summary>
    public static bool JobIsBanned(fjob job)
    {
        if(job == fjob.NONE)
            return false;

        if(SERVER_BANNED_JOBS == null)
            return false;

        return SERVER_BANNED_JOBS.Contains(job + string.Empty);
    }
    /// <summary>
    /// A unit is banned if its current job or any job in previousJobs is banned; with no
    /// previousJobs array only the current job is checked.
    /// </summary>
    public static bool ManIsBanned(man m)
    {
        if(JobIsBanned(m.jobType))
            return true;

        if(m.previousJobs != null)
        {
            for(int i = 0; i < m.previousJobs.Length; i ++)
                if(JobIsBanned(m.previousJobs[i]))
                    return true;
        }

        return false;
    }

    #region Getters and Setters
    /// <summary>
    /// Empty until a successful login sets it from the response id; TO_DO returns an empty string
    /// while it is empty.
    /// </summary>
    private string PLAYER_ID = string.Empty;
    private string PLAYER_NAME = string.Empty;
    /// <summary>
    /// Flag data from the login response; the lobby converts it to the profile button texture, and
    /// Rtn_04_Profile replaces it after a successful icon update.
    /// </summary>
    private JSONObject PLAYER_ICON_JSON;

    private NetUserSettings PLAYER_USER_SETTINGS = new NetUserSettings();

    //Match state
    private string CURRENT_MATCH_ID = string.Empty;
    private List<int> PLAYER_TEAMS_IN_GAME = new List<int>();
    /// <summary>
    /// NAMES_IN_GAME, NAMES_ONLINE and NAMES_INMATCH are parallel lists indexed by CID;
    /// SET_NAMES_IN_GAME rebuilds all three together so they keep equal length.
    /// </summary>
    private List<string> NAMES_IN_GAME = new List<string>();
    private List<bool> NAMES_ONLINE = new List<bool>();
    private List<bool> NAMES_INMATCH = new List<bool>();
    private List<Texture2D> ICONS_IN_GAME = new List<Texture2D>();
    /// <summary>
    /// One flag per required player, rebuilt by ProcessStateList from the draft or orders tally;
    /// the match loop also sets the player's own entry right after a successful submission so the
    /// display updates before the next refresh.
    /// </summary>
    private List<bool> ORDERS_RECEIVED = new List<bool>();
    /// <summary>
    /// PLAYER_TEAM and PLAYER_CID come from the join response and go back to -1 when the player
    /// leaves the match.
    /// </summary>
    private int PLAYER_TEAM = -1;
    private int PLAYER_CID = -1;

    /// <summary>
    /// Every received state of the current match; ProcessStateList drops entries at or after
    /// after_turn before appending the new ones, and CompileStatesAndSet filters this list.
    /// </summary>
    private List<Net_GameState_Container> CURRENT_MATCH_STATES = new List<Net_GameState_Container>();
    /// <summary>
    /// Holds "draft", "resting", "orders", or an empty string meaning nothing is owed until the
    /// next turn.
    /// </summary>
    private string NEXT_STATE_TO_SUBMIT = string.Empty;

    private List<Net_Team_Config> PLAYER_TEAM_CONFIGS = new List<Net_Team_Config>();

    /// <summary>
    /// -1 is the pre-game drafting turn; pressing START moves it to 0 and each execution adds one.
    /// </summary>
    private int CURRENT_TURN = -1;
    /// <summary>
    /// Outcome strings from the server, read by PLAYER_CID in Rtn_03_Match and
    /// Rtn_03co_Check_Outcomes, so the list must have an entry for that CID.
    /// </summary>
    private List<string> CURRENT_MATCH_REPORTED_OUTCOMES = new List<string>();

    /// <summary>
    /// Time stamps of the last successful send and receive; callers read them before and after a
    /// request and treat an unchanged value as failure, since a coroutine cannot return a result.
    /// </summary>
    private float LAST_SUCCESSFUL_SENDSTATE = -1f;
    private float LAST_SUCCESSFUL_RECEIVESTATES = -1f;

    /// <summary>
    /// Each static getter returns a fixed default while no instance has registered, so callers
    /// never need a null check on inst.
    /// </summary>
    public static string GET_PLAYER_ID()
    {
        if(inst == null)
            return string.Empty;

        return inst.PLAYER_ID;
    }
    public static string GET_PLAYER_NAME()
    {
        if(inst == null)
            return string.Empty;

        return inst.PLAYER_NAME;
    }

    public static NetUserSettings GET_USER_SETTINGS()
    {
        if(inst == null)
            return null;

        return inst.PLAYER_USER_SETTINGS;
    }

    public static string GET_CURRENT_MATCH_ID()
    {
        if(inst == null)
            return string.Empty;

        return inst.CURRENT_MATCH_ID;
    }
    /// <summary>
    /// Returns 1 when there is no instance or no current match.
    /// </summary>
    public static int GET_REQ_PLAYERS()
    {
        if(inst == null)
            return 1;

        if(inst.CURRENT_MATCH == null)
            return 1;

        return inst.CURRENT_MATCH.req_players;
    }
    /// <summary>
    /// Returns 300 when there is no instance or no current match.
    /// </summary>
    public static int GET_MATCH_POINT_LIMIT()
    {
        if(inst == null)
            return 300;

        if(inst.CURRENT_MATCH == null)
            return 300;

        return inst.CURRENT_MATCH.point_limit;
    }

    /// <summary>
    /// Returns the instance's own list, so later changes by SET_NAMES_IN_GAME show through; without
    /// an instance a fresh empty list is returned.
    /// </summary>
    public static List<string> GET_NAMES_IN_GAME()
    {
        if(inst == null)
            return new List<string>();

        return inst.NAMES_IN_GAME;
    }
    public static List<Texture2D> GET_ICONS_IN_GAME()
    {
        if(inst == null)
            return new List<Texture2D>();

        return inst.ICONS_IN_GAME;
    }
    /// <summary>
    /// The count test comes first so an out-of-range CID yields false instead of an index
    /// exception.
    /// </summary>
    public static bool IS_ONLINE(int ind)
    {
        if(inst == null)
            return false;

        return inst.NAMES_ONLINE.Count > ind && inst.NAMES_ONLINE[ind];
    }
    /// <summary>
    /// Reports whether this CID's draft or orders are marked as received by ProcessStateList or by
    /// the match loop after the player's own submission.
    /// </summary>
    public static bool ORDER_RECEIVED(int ind)
    {
        if(inst == null)
            return false;

        return inst.NAMES_ONLINE.Count > ind && inst.ORDERS_RECEIVED[ind];
    }
    public static bool IS_INMATCH(int ind)
    {
        if(inst == null)
            return false;

        return inst.NAMES_INMATCH.Count > ind && inst.NAMES_INMATCH[ind];
    }
    /// <summary>
    /// Clears both flags for the CID; a CID beyond the list is ignored.
    /// </summary>
    public static void NotifyDisconnect(int cid)
    {
        if(inst == null || inst.NAMES_ONLINE.Count <= cid)
            return;

        inst.NAMES_ONLINE[cid] = false;
        inst.NAMES_INMATCH[cid] = false;
    }
    /// <summary>
    /// Only the in-match flag is cleared, so the player still counts as online.
    /// </summary>
    public static void NotifyLeaveMatch(int cid)
    {
        if(inst == null || inst.NAMES_ONLINE.Count <= cid)
            return;

        inst.NAMES_INMATCH[cid] = false;
    }

    public static void SET_ICONS_IN_GAME(List<Texture2D> list)
    {
        if(inst == null)
            return;

        inst.ICONS_IN_GAME = list;
    }
    public static void SET_TEAMS_IN_GAME(List<int> list)
    {
        if(inst == null)
            return;

        inst.PLAYER_TEAMS_IN_GAME = list;
    }
    /// <summary>
    /// Gives team 0 when there is no instance, no team list, or the CID is past its end.
    /// </summary>
    public static int GET_TEAM_FROM_CID(int cid)
    {
        if(inst == null)
            return 0;

        if(inst.PLAYER_TEAMS_IN_GAME == null || inst.PLAYER_TEAMS_IN_GAME.Count <= cid)
            return 0;

        return inst.PLAYER_TEAMS_IN_GAME[cid];
    }
    /// <summary>
    /// Each name may carry a status marker that is stripped: "p1[inmatch]" becomes "p1" with online
    /// and in-match true, "p1[online]" sets online only, and "p1[]" or no marker sets both false.
    /// </summary>
    public static void SET_NAMES_IN_GAME(List<string> list)
    {
        if(inst == null)
            return;

        inst.NAMES_IN_GAME.Clear();
        inst.NAMES_ONLINE.Clear();
        inst.NAMES_INMATCH.Clear();

        for(int i = 0; i < list.Count; i ++)
        {
            string s = list[i];

            // The markers are tested in this order and only the first match is removed, so a name
            // holding two markers keeps the second in its text.
            if(s.Contains("[]"))
            {
                s = s.Replace("[]", string.Empty);
                inst.NAMES_ONLINE.Add(false);
                inst.NAMES_INMATCH.Add(false);
            }
            else if(s.Contains("[online]"))
            {
                s = s.Replace("[online]", string.Empty);
                inst.NAMES_ONLINE.Add(true);
                inst.NAMES_INMATCH.Add(false);
            }
            else if(s.Contains("[inmatch]"))
            {
                s = s.Replace("[inmatch]", string.Empty);
                inst.NAMES_ONLINE.Add(true);
                inst.NAMES_INMATCH.Add(true);
            }
            else
            {
                inst.NAMES_ONLINE.Add(false);
                inst.NAMES_INMATCH.Add(false);
            }

            inst.NAMES_IN_GAME.Add(s);
        }
    }
    public static List<Net_GameState_Container> GET_MATCH_STATES()
    {
        if(inst == null)
            return new List<Net_GameState_Container>();

        return inst.CURRENT_MATCH_STATES;
    }
    public static int GET_PLAYER_CID()
    {
        if(inst == null)
            return -1;

        return inst.PLAYER_CID;
    }
    public static int GET_CURRENT_TURN()
    {
        if(inst == null)
            return -1;

        return inst.CURRENT_TURN;
    }
    /// <summary>
    /// While a replay runs this returns the turn being replayed instead of the live turn.
    /// </summary>
    public static int GET_PLAYING_TURN()
    {
        if(inst == null)
            return -1;

        if(REPLAYING())
            return DO_REPLAY_FOR_TURN;

        return inst.CURRENT_TURN;
    }
    /// <summary>
    /// Returns empty without a match or player; with all states present it is "start" on turn -1
    /// and "compile" later; otherwise the owed state maps draft to "draft", resting to "rest",
    /// orders to "orders", and empty or unknown to "wait".
    /// </summary>
    public static string TO_DO()
    {
        if(inst == null)
            return string.Empty;

        if(inst.CURRENT_MATCH_ID.Equals(string.Empty) || inst.PLAYER_ID.Equals(string.Empty))
            return string.Empty;

        if(inst.HAS_STATES_FOR_EXECUTE)
        {
            if(GET_CURRENT_TURN() == -1)
                return "start";

            return "compile";
        }

        switch(inst.NEXT_STATE_TO_SUBMIT)
        {
            case "draft":       return "draft";
            case "resting":     return "rest";
            case "orders":      return "orders";

            // The empty-string case and default share one branch, so an unknown state value also
            // reads as waiting.
            case "":default:    return "wait";
        }
    }

    /// <summary>
    /// Counts how many lower CIDs are on team 0 and team 1 and uses that count as the index into
    /// the team's color array; the warm count starts at 1, so team 1 colors begin at index 1.
    /// </summary>
    public static Color ColorFromCID(int cid, int team)
    {
        int coolNumber = 0;
        int warmNumber = 1;

        for(int c = 0; c < cid; c ++)
        {
            if(c < inst.PLAYER_TEAMS_IN_GAME.Count)
            {
                int teamOfC = inst.PLAYER_TEAMS_IN_GAME[c];

                if(teamOfC == 0)
                    coolNumber ++;

                if(teamOfC == 1)
                    warmNumber ++;
            }
        }

        // Example with teams [0, 1, 0, 1] and cid 3 on team 1: c=0 adds a cool, c=1 makes warm 2,
        // c=2 adds a cool, so warm_team_colors[2] is returned; any team other than 0 uses the warm
        // array.
        if(team == 0)
            return inst.cool_team_colors[coolNumber];

        return inst.warm_team_colors[warmNumber];
    }

    #endregion

    [HeaderAttribute("General")]
    public GameObject header;
    public PostProcessingBehaviour post;
    public menuButton restart_button;
    public AudioSource music;

    public SpriteMask main_cover_mask;
    /// <summary>
    /// Both arrays must hold every index ColorFromCID can reach for the largest team in a match.
    /// </summary>
    public Color[] cool_team_colors;
    public Color[] warm_team_colors;

    /// <summary>
    /// When true, Update scales the cover mask to full size and fades its cutoff toward 0; screens
    /// set it while joining or loading and clear it when done.
    /// </summary>
    private bool cover_everything;

    [HeaderAttribute("n02 Unconnected")]
    public GameObject n02_holder;
    public menuButton n02_connect_btn;

    [HeaderAttribute("n01 Identity")]
    public GameObject n01_holder;
    public menuTextField n01_disconnect_btn;
    public GameObject n01a_login_holder;
    public GameObject n01b_register_holder;
    public menuTextField n01a_login_email_field;
    public menuTextField n01a_login_pass_field;
    public menuButton n01a_login_btn;
    public menuButton n01a_go_to_register_btn;
    public menuTextField n01b_displayname_field;
    public menuTextField n01b_email_field;
    public menuTextField n01b_pw_field;
    public menuTextField n01b_pw_confirm_field;
    public SpriteRenderer n01b_pw_match_confirmed;
    public menuButton n01b_register_btn;
    public menuButton n01b_return_to_login_btn;
    public SpriteRenderer n01b_name_checkmark;
    public TextMesh n01b_name_status;
    public FlagPaint n01b_flag_painter;

    [HeaderAttribute("00 lobby")]
    public GameObject p00_holder;
    public ButtonSet p00_game_buttons;
    public menuButton p00_draft_team_btn;

    public menuButton p00_create_match_button;
    public menuButton p00_user_settings_button;
    public menuButton p00_edit_profile_btn;
    public RawImage p00_edit_profile_flag;

    public menuButton p00_your_matches_btn;
    public menuButton p00_open_matches_btn;
    public menuButton p00_full_matches_btn;
    /// <summary>
    /// -1 means not yet chosen, 0 your matches, 1 open matches, 2 full matches; RefreshGameList
    /// picks 0 or 1 when it is -1.
    /// </summary>
    private int p00_match_view_type;

    public menuTextField p00_search_field;

    [HeaderAttribute("01 Create Match")]
    public GameObject p01_holder;
    public menuTextField p01_match_name;
    public menuTextField p01_pw_field;
    public Dropdown p01_match_numplayers;
    public Dropdown p01_match_gamemode;
    public Dropdown p01_match_map;
    public menuButton p01_back_button;
    public menuButton p01_create_button;
    public menuTextField p01_timeout_hrs;
    public menuTextField p01_timeout_mins;
    public menuTextField p01_timeout_secs;
    public menuTextField p01_match_powerlevel;
    public menuTextField p01_match_unitlimit;

    [HeaderAttribute("02 Draft Team")]
    public GameObject p02_holder;
    public menuButton p02_close_btn;
    public menuButton p02_back_btn;
    public menuButton p02_go_btn;
    public menuMouseOver p02_go_ghost;
    public menuButton p02_test_btn;
    public TextMesh p02_title_text;

    [HeaderAttribute("03 Match")]
    public GameObject p03_holder;
    private GameObject p03_references;
    public GameObject p03_references_prefab;
    private PreventGameActions prevents;
    public menuButton p03_submit_button;
    public menuButton p03_refresh_button;
    public menuButton p03_compile_button;
    public menuButton p03_leave_match_button;

    public Color p03_submit_color;
    public Color p03_compile_color;
    public Color p03_wait_color;

    [HeaderAttribute("04 Profile")]
    public GameObject p04_holder;
    public menuTextField p04_name;
    public FlagPaint p04_flagpaint;
    public menuButton p04_applybtn;
    public menuButton p04_backbtn;



    /// <summary>
    /// The seven screen roots in Start's order; DeactivateHolders hides them all before a screen
    /// shows its own.
    /// </summary>
    List<GameObject> obj_holders;

    /// <summary>
    /// Screen selector read by Rtn_All: -3 net test, -2 connection check, -1 login, 0 lobby, 1
    /// create match, 2 drafting, 3 match, 4 profile.
    /// </summary>
    public int go_to = -2;

    Coroutine all_rtn;

    /// <summary>
    /// Shared between RunWWWRtn on the main thread and HandleDownloadToJson on a worker thread; the
    /// worker sets jso_thread_finished last so the main thread only reads a complete result.
    /// </summary>
    Thread jso_thread;
    JSONObject jso_thread_return;
    string jso_thread_pass = string.Empty;
    bool jso_thread_finished;

    /// <summary>
    /// Last parsed game list response; tab switches and searches re-filter it without a new
    /// request.
    /// </summary>
    JSONObject last_loaded;

    /// <summary>
    /// Assigned at the start of Rtn_All, so it is null until Start has run, and the static getters
    /// return defaults until then.
    /// </summary>
    public static NetGamesClient inst;

    /// <summary>
    /// Polls static request flags each frame and eases the music volume and screen cover toward
    /// their targets.
    /// </summary>
    private void Update()
    {
        // Leaves the current match if one is set, resets the state index, and reloads the active
        // scene, which rebuilds this component and its state from scratch.
        if(systemMenu.LOGOUT_COMMAND)
        {
            systemMenu.LOGOUT_COMMAND = false;

            //Try to leave match ...
            if(CURRENT_MATCH_ID != null && !CURRENT_MATCH_ID.Equals(string.Empty))
            {
                CURRENT_MATCH_ID = string.Empty;

                NetSocket.inst.LeaveMatch();
            }

            gameStateIndex.ResetAll();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        if(!REFRESH_EQUIPMENT.Equals(string.Empty))
        {
            StartCoroutine(RefreshUnlocks(REFRESH_EQUIPMENT));

            REFRESH_EQUIPMENT = string.Empty;
        }


        if(!PROFILE_TO_VIEW.Equals(string.Empty))
        {
            // During execution in a match (go_to 3, manager state 1) the request stays queued and
            // is handled on a later frame once either condition changes.
            if(go_to != 3 || manager.GetCurrentState() != 1)
            {
                StartCoroutine(ShowUserProfile(PROFILE_TO_VIEW));

                PROFILE_TO_VIEW = string.Empty;
            }
        }


        // Music fades to silence in a match or on the pre-lobby screens (negative go_to) and rises
        // toward 0.22 at a quarter of that rate elsewhere.
        if(go_to == 3 || go_to < 0)
        {
            music.volume = tools.FloatMoveTo(music.volume, 0, Time.deltaTime);
        }
        else
        {
            music.volume = tools.FloatMoveTo(music.volume, 0.22f, Time.deltaTime * 0.25f);
        }


        // While covering, the mask is at normal scale and its cutoff moves toward 0 with a step of
        // twice the frame time; otherwise it is flipped and the cutoff moves toward 1.
        if(this.cover_everything)
        {
            main_cover_mask.transform.localScale = Vector3.one;
            main_cover_mask.alphaCutoff = tools.MoveFloatTowards(main_cover_mask.alphaCutoff, 0f, Time.deltaTime * 2f);
        }
        else
        {
            main_cover_mask.transform.localScale = new Vector3(-1f, -1f, 0f);
            main_cover_mask.alphaCutoff = tools.MoveFloatTowards(main_cover_mask.alphaCutoff, 1f, Time.deltaTime * 2f);
        }
        
    }

    /// <summary>
    /// Posts the display name, steps the request enumerator frame by frame, and passes the parsed
    /// response to the profile tooltip only when GoodToGo accepts the request.
    /// </summary>
    IEnumerator ShowUserProfile(string name)
    {
        JSONObject jso = new JSONObject();
        jso.AddField("dname", name);

        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "getuserprofile", jso.ToString());

        UnityWebRequest www = null;
        // The request enumerator is advanced by hand instead of started as a coroutine; its last
        // yielded value is the finished request, which is what is examined once MoveNext returns
        // false.
        while(ie.MoveNext())
        {
            www = (UnityWebRequest)ie.Current;
            yield return 1;
        }

        if(GoodToGo(www))
        {
            JSONObject jso2 = new JSONObject(www.downloadHandler.text);
            Debug.Log(jso2.ToString());
            Tooltip_UserProfile.inst.Show(jso2);
        }
    }

    /// <summary>
    /// Net_Remember_New is reset to 0 on every launch, so registration only stores credentials if
    /// that preference is turned on again during this session.
    /// </summary>
    private void Awake()
    {
        PlayerPrefs.SetInt("Net_Remember_New", 0);
        PlayerPrefs.Save();

        music.volume = 0;
    }

    /// <summary>
    /// prevents must be fetched before SetPrevents reads it, and obj_holders filled before any
    /// screen calls DeactivateHolders, so both come before the root coroutine starts.
    /// </summary>
    private void Start()
    {
        prevents = GetComponent<PreventGameActions>();

        obj_holders = new List<GameObject>(new GameObject[]{
            n02_holder, n01_holder, p00_holder, p01_holder, p02_holder, p03_holder, p04_holder});

        SetPrevents(PreventType.MENU_STATIC);


        all_rtn = StartCoroutine(Rtn_All());
    }

    /// <summary>
    /// The cover is cleared by default; Rtn_03_Match passes false so the cover stays up while the
    /// map is built.
    /// </summary>
    void DeactivateHolders(bool remove_cover = true)
    {
        if(remove_cover)
            this.cover_everything = false;

        for(int i = 0; i < obj_holders.Count; i ++)
        {
            obj_holders[i].SetActive(false);
        }
    }

    Coroutine SC(IEnumerator ie)
    {
        return StartCoroutine(ie);
    }

    /// <summary>
    /// Each pass resets prevents to the menu set, pulses the background when go_to changed, waits a
    /// frame and runs the selected screen to completion; a screen that returns without changing
    /// go_to simply runs again.
    /// </summary>
    IEnumerator Rtn_All()
    {
        // Registering here rather than in Awake means static callers see no instance until Start
        // has run.
        inst = this;

        yield return 1;
        camScript.inst.SetOrth(128, true);

        int prev_go_to = go_to;

        while(true)
        {

            //Get into a specific state ...
            SetPrevents(PreventType.MENU_STATIC);

            if(prev_go_to != go_to)
            {
                TryBGPulse();

                prev_go_to = go_to;
            }

            yield return 1;

            // With a debug login queued, the connection screen is skipped and the login screen
            // submits at once.
            if(go_to == -2 && !DEBUG_LOGIN.Equals(string.Empty))
            {
                go_to = -1;
            }

            //Net test
            if(go_to == -3)
            {
                yield return SC(NETTESTn03());
            }
            //No internet connection.
            else if(go_to == -2)
            {
                yield return SC(Rtn_n02_Unconnected());
            }
            //Identity
            else if(go_to == -1)
            {
                yield return SC(Rtn_n01_Identity());
            }
            //BBS Lobby
            else if(go_to == 0)
            {
                yield return SC(Rtn_00_Lobby());
            }
            //Create Match Menu
            else if(go_to == 1)
            {
                yield return SC(Rtn_01_CreateMatch());
            }
            //Select Team Menu
            else if(go_to == 2)
            {
                yield return SC(Rtn_02_DraftTeam());

                Debug.Log("Out?");
            }
            //In match!
            else if(go_to == 3)
            {
                // After a match screen exits, its objects and match data are destroyed, the state
                // index reset, and the camera returned to the menu view before the next screen
                // runs.
                yield return SC(Rtn_03_Match());
                yield return SC(Rtn_03d_Destruct(true));

                gameStateIndex.ResetAll();

                camScript.inst.SetOrth(128, true);
            }
            //View Profile
            else if(go_to == 4)
            {
                // A null user with editing on makes the profile screen fetch the logged-in
                // player's own profile.
                yield return SC(Rtn_04_Profile(null, true));
            }
        }
    }

    void TryBGPulse()
    {
        Color col1 = new Color(0.6f, 0.6f, 0.6f);
        Color col2 = new Color(0.65f, 0.65f, 0.6f);
        Misc_ConsciousBackgroundEffect.DoFlash(0.005f, 0.2f, col1, col2);
    }

    //Net test
    IEnumerator NETTESTn03()
    {
        // A keyboard-driven loop for exercising requests: o posts a random match, p logs the match
        // list, j tries a join; fixed identifiers are only filled in when empty.
        if(PLAYER_ID.Equals(string.Empty))
            PLAYER_ID = "21551421f12";

        if(CURRENT_MATCH_ID.Equals(string.Empty))
            CURRENT_MATCH_ID = "5c5e030a154acc2960b4ca2a";
        
        while(true)
        {
            yield return 1;

            if(Input.GetKeyDown("o"))
            {
                Net_Match_Submission nms = new Net_Match_Submission();
                nms.map = new string[]{"nochwood", "uhr", "city"}[Random.Range(0, 3)];
                nms.name = new string[]{"My match!", "super match", "wow its a great match", "get in here"}[Random.Range(0, 4)];
                nms.req_players = 2;
                nms.pid = PLAYER_ID;

                yield return StartCoroutine(PostGame(nms, true));
            }
            else if(Input.GetKeyDown("p"))
            {
                yield return StartCoroutine(GetGameList());
            }
            else if(Input.GetKeyDown("j"))
            {
                yield return StartCoroutine(TryJoinGame());
            }
        }
    }

    /// <summary>
    /// after_turn is sent to the server and also tells ProcessStateList which local states to
    /// replace; the default -2 replaces all of them, since every turn is at least -1.
    /// </summary>
    IEnumerator ReceiveGameStates(int after_turn = -2)
    {
        JSONObject jso = new JSONObject();
        jso.AddField("pid", PLAYER_ID);
        jso.AddField("mid", CURRENT_MATCH_ID);
        jso.AddField("pass", string.Empty);
        jso.AddField("after_turn", after_turn);

        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "getstates", jso.ToString());

        UnityWebRequest www = null;
        while(ie.MoveNext())
        {
            www = (UnityWebRequest)ie.Current;
            yield return 1;
        }

        // Only a 2xx reply clears the socket's refresh request and updates the receive time stamp,
        // which the match loop checks to tell success from failure.
        if(GoodToGo(www))
        {
            NetSocket.req_REFRESH_STATES = false;
            LAST_SUCCESSFUL_RECEIVESTATES = Time.timeSinceLevelLoad;

            JSONObject jso2 = new JSONObject(www.downloadHandler.text);
            // States are processed before outcomes, and ProcessStateList needs CURRENT_MATCH set
            // because it sizes its tally arrays by req_players.
            ProcessStateList(jso2.GetField("states"), after_turn);
            ProcessOutcomes(jso2.GetField("outcomes"));

            Log("Received state list. We're good!");
        }
        else
        {
            Debug.Log("Nothing!");
        }
    }
    /// <summary>
    /// Wraps a new gameState built with the true flag together with match id, player id, state type
    /// and turn, and posts it; the send time stamp changes only on a 2xx reply.
    /// </summary>
    IEnumerator SendCurrentState(string st_type, int turn)
    {
        gameState gs = new gameState(true);
        Net_State_Submission nss = new Net_State_Submission(CURRENT_MATCH_ID, PLAYER_ID, st_type, turn, gs);

        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "sendstate", nss.ToString());

        UnityWebRequest www = null;
        while(ie.MoveNext())
        {
            www = (UnityWebRequest)ie.Current;
            yield return 1;
        }

        if(GoodToGo(www))
        {
            LAST_SUCCESSFUL_SENDSTATE = Time.timeSinceLevelLoad;            
            Log(NetIO.JSOString(new JSONObject(www.downloadHandler.text)));
        }
        else
        {
            Debug.Log("Nothing!");
        }
    }

    /// <summary>
    /// Used by the net test screen only; it posts a join for CURRENT_MATCH_ID and logs the raw
    /// response text.
    /// </summary>
    IEnumerator TryJoinGame()
    {
        JSONObject jso = new JSONObject();
        jso.AddField("pid", PLAYER_ID + "s");
        jso.AddField("mid", CURRENT_MATCH_ID);
        jso.AddField("pass", string.Empty);

        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "joingame", jso.ToString());

        UnityWebRequest www = null;
        while(ie.MoveNext())
        {
            www = (UnityWebRequest)ie.Current;
            yield return 1;
        }

        if(www != null)
        {
            Debug.Log(www.downloadHandler.text);
        }
        else
        {
            Debug.Log("Nothing!");
        }
    }
    /// <summary>
    /// Posts the submission and reads its "info" field into a Net_Match_Info; only the request
    /// being non-null is checked before parsing, and GAME_TO_JOIN is set only when auto_join is
    /// true.
    /// </summary>
    IEnumerator PostGame(Net_Match_Submission nms, bool auto_join = true)
    {
        IEnumerator ie = NetIO.PostJSON(nms, NetIO.prirorixURL + "addgame");

        UnityWebRequest www = null;
        while(ie.MoveNext())
        {
            www = (UnityWebRequest)ie.Current;
            yield return 1;
        }

        Net_Match_Info nmi = null;
        if(www != null)
        {
            Debug.Log(www.downloadHandler.text);

            JSONObject jso = new JSONObject(www.downloadHandler.text);

            if(jso.HasField("info"))
            {
                JSONObject jso2 = jso.GetField("info");

                Net_Match_Info n = JSONToNetMatchInfo(jso2);

                if(n != null)
                {
                    if(auto_join)
                        GAME_TO_JOIN = n;
                }
            }
        }
        else
        {
            Debug.Log("Nothing!");
        }
    }

    /// <summary>
    /// Used by the net test screen; posts the player id and logs the raw list text without parsing
    /// it.
    /// </summary>
    IEnumerator GetGameList()
    {
        Container<Net_Match_List> cont = new Container<Net_Match_List>();

        JSONObject jso = new JSONObject();
        jso.AddField("pid", PLAYER_ID);

        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "gamelist", jso.ToString());

        UnityWebRequest www = null;
        while(ie.MoveNext())
        {
            www = (UnityWebRequest)ie.Current;
            yield return 1;
        }

        Net_Match_Info nmi = null;
        if(www != null)
        {
            Debug.Log(www.downloadHandler.text);
        }
        else
        {
            Debug.Log("Nothing!");
        }
    }

    /// <summary>
    /// Waits for the privacy policy component, steps its routine while the connect button is idle,
    /// and enables the button only once the policy is accepted; a 2xx connection check leads to the
    /// login screen, anything else shows the code and waits for another click.
    /// </summary>
    IEnumerator Rtn_n02_Unconnected()
    {
        DeactivateHolders();

        n02_connect_btn.SetActive(false);
        n02_holder.SetActive(true);

        yield return 1;

        while(NetPrivacyPolicy.inst == null)
            yield return 1;

        IEnumerator ien = NetPrivacyPolicy.inst.Rtn();

        while(true)
        {
            while(n02_connect_btn.ClickOff() == false)
            {
                // The policy routine is advanced only from this loop, so it makes progress only
                // while this screen waits for a click.
                ien.MoveNext();

                n02_connect_btn.SetActive(NetPrivacyPolicy.ACCEPTED);
                yield return 1;
            }

            TryBGPulse();

            yield return 1;

            IEnumerator<long> ie = NetIO.CheckConnection();

            long return_code = 0;
            while(ie.MoveNext())
            {
                return_code = ie.Current;
                yield return 1;
            }

            // Integer division keeps the hundreds digit: 200 or 204 give 2 and pass, 404 gives 4
            // and fails, and 0 from no response fails as well.
            if(return_code / 100 == 2)   //Status code A-OK
            {
                Log("Connected to the FLAMBERGE web server.");
                break;
            }

            Log("Cannot connect. Return code: " + return_code + ".");

            //Can't connect to server.
            Tooltip.SetImportant("No connection", "Can't connect to server.\nReturn code: " + return_code + ".");
        }

        go_to = -1;
        yield return 1;
    }

    /// <summary>
    /// Posts the player id with the given key and replaces the unlock list only when the reply
    /// passes GoodToGo and carries item_unlocks; any other reply leaves it unchanged.
    /// </summary>
    IEnumerator RefreshUnlocks(string key = "")
    {
        JSONObject jso = new JSONObject();
        jso.AddField("pid", GET_PLAYER_ID());
        jso.AddField("key", key);

        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "refresh_unlocks", jso.ToString());

        UnityWebRequest www = null;

        // Clearing the debug login here also cancels a pending automatic login.
        DEBUG_LOGIN = string.Empty;
        while(ie.MoveNext())
        {
            www = (UnityWebRequest)ie.Current;
            yield return 1;
        }

        JSONObject res_jso = null;
        if(GoodToGo(www))
        {
            res_jso = new JSONObject(www.downloadHandler.text);
        }

        //Event and Item unlocks.
        if(res_jso != null && res_jso.HasField("item_unlocks"))
        {
            //Items
            JSONObject item_unlocks = res_jso.GetField("item_unlocks");
            USER_UNLOCKED_ITEMS = new List<string>();
            foreach(var k in item_unlocks.list)
            {
                USER_UNLOCKED_ITEMS.Add(NetIO.JSOString(k));
            }
        }
    }

    /// <summary>
    /// Alternates between a registration loop and a login loop inside an endless outer loop; each
    /// inner loop exits by break to switch forms, and a successful login sets go_to to 0 and ends
    /// the routine.
    /// </summary>
    IEnumerator Rtn_n01_Identity()
    {
        yield return 1;

        DeactivateHolders();

        n01_holder.SetActive(true);

        n01a_login_holder.SetActive(false);
        n01b_register_holder.SetActive(false);

        string _em = PlayerPrefs.GetString("Net_Email", string.Empty);
        string _pw = PlayerPrefs.GetString("Net_Pass", string.Empty);

        bool remember = (PlayerPrefs.GetInt("Net_Remember", 0) == 1);

        // When remembering is off, any stored email and password are erased before the form is
        // filled.
        if(!remember)
        {
            if(!_em.Equals(string.Empty) || !_pw.Equals(string.Empty))
            {
                PlayerPrefs.SetString("Net_Email", string.Empty);
                PlayerPrefs.SetString("Net_Pass", string.Empty);

                _em = string.Empty;
                _pw = string.Empty;
            }
        }

        n01a_login_email_field.SetText(_em);
        n01a_login_pass_field.SetText(_pw);

        if(!DEBUG_LOGIN.Equals(string.Empty))
        {
            n01a_login_email_field.SetText(DEBUG_LOGIN);
        }

        bool register = false;

        // register starts false, so the screen opens on the login form and this reset does not run
        // on entry.
        if(register)
            PlayerPrefs.SetInt("Net_Remember_New", 0);

        while(true)
        {
            yield return 1;

            tools.SetAlpha(n01b_pw_match_confirmed, 0f);
            tools.SetAlpha(n01b_name_checkmark, 0f);

            // Reset on each entry to the registration form so the current name is checked again.
            string prev_dn = string.Empty;
            bool name_available = false;

            if(register)
                n01b_flag_painter.ResetRandom();

            while(register)
            {
                n01a_login_holder.SetActive(false);
                n01b_register_holder.SetActive(true);

                string em = n01b_email_field.Text();
                string dn = n01b_displayname_field.Text();
                string pw = n01b_pw_field.Text();
                string pwconfirm = n01b_pw_confirm_field.Text();


                float alpha = 0;
                // The match checkmark only fades in here; it is set back to invisible at the start
                // of each outer pass.
                if(pw.Length >= 1 && pw.Equals(pwconfirm))
                {
                    tools.MoveAlphaTo(n01b_pw_match_confirmed, 1f, Time.deltaTime * 8f);
                }

                // Names shorter than three characters are not sent; otherwise a GET runs only when
                // the name differs from the last one checked, and the form loop pauses until it
                // completes.
                if(dn.Length < 3)
                {
                    n01b_name_status.text = string.Empty;
                    name_available = false;
                }
                else if(!prev_dn.Equals(dn))
                {
                    prev_dn = dn;

                    IEnumerator ie = NetIO.Get(NetIO.prirorixURL + "name_available/" + dn);

                    UnityWebRequest www = null;
                    while(ie.MoveNext())
                    {
                        www = (UnityWebRequest)ie.Current;
                        yield return 1;
                    }

                    string result = www.downloadHandler.text;

                    // Replies are compared exactly; any other text leaves name_available and the
                    // status line as they were.
                    if(result.Equals("Name too short."))
                    {
                        name_available = false;
                        n01b_name_status.text = "Name too short.";
                    }
                    else if(result.Equals("Name taken."))
                    {
                        name_available = false;
                        n01b_name_status.text = "Name is taken.";
                    }
                    else if(result.Equals("Name available."))
                    {
                        name_available = true;
                        n01b_name_status.text = "Name is available!";
                    }
                }

                if(name_available == false)
                {
                    tools.MoveAlphaTo(n01b_name_checkmark, 0f, Time.deltaTime * 8f);
                }
                else
                {
                    tools.MoveAlphaTo(n01b_name_checkmark, 1f, Time.deltaTime * 8f);
                }


                // Registration needs a valid email, a name confirmed available, a password of at
                // least four characters and a matching confirmation; note the match checkmark
                // appears from one character.
                if(TestEmail.IsEmail(em) && name_available != false && pw.Length >= 4 && pw.Equals(pwconfirm))
                {
                    n01b_register_btn.gameObject.SetActive(true);

                    if(n01b_register_btn.ClickOff())
                    {
                        TryBGPulse();

                        JSONObject jso = new JSONObject();
                        jso.AddField("name", dn);
                        // The password is transformed by NetIO.Encrypt before sending, the same
                        // transform the login form applies to a typed password.
                        jso.AddField("pass", NetIO.Encrypt(pw));
                        jso.AddField("email", em);
                        jso.AddField("icon", n01b_flag_painter.ToJSON());

                        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "adduser", jso.ToString());

                        UnityWebRequest www = null;
                        while(ie.MoveNext())
                        {
                            www = (UnityWebRequest)ie.Current;
                            yield return 1;
                        }

                        // Only a network error is tested here; replies with any status code are
                        // parsed, and the status field decides the outcome.
                        if(www.isNetworkError)
                        {
                            Log("Server error.");
                            Tooltip.SetImportant("Error", "Server error. Registration was not completed.");
                        }
                        else
                        {
                            JSONObject dJSON = new JSONObject(www.downloadHandler.text);

                            if(dJSON != null)
                            {
                                string status = dJSON.GetField("status").ToString();
                                status = status.Replace("\"", string.Empty);

                                Log("Registered. Return status: " + status + ".");

                                if(status.Equals("okay"))
                                {
                                    // Credentials are stored only when Net_Remember_New is on; the
                                    // stored password is the transformed value, which the login
                                    // form then sends unchanged.
                                    if(fgm.GetPref("Net_Remember_New"))
                                    {
                                        PlayerPrefs.SetInt("Net_Remember", 1);
                                        PlayerPrefs.SetString("Net_Email", em);
                                        PlayerPrefs.SetString("Net_Pass", NetIO.Encrypt(pw));

                                        PlayerPrefs.Save();

                                        _em = PlayerPrefs.GetString("Net_Email", string.Empty);
                                        _pw = PlayerPrefs.GetString("Net_Pass", string.Empty);

                                        n01a_login_email_field.SetText(_em);
                                        n01a_login_pass_field.SetText(_pw);
                                    }

                                    Log("Registered! Go check your email before logging in.");

                                    n01b_email_field.SetText(string.Empty);
                                    n01b_flag_painter.ResetRandom();
                                    n01b_pw_field.SetText(string.Empty);
                                    n01b_displayname_field.SetText(string.Empty);
                                    n01b_pw_confirm_field.SetText(string.Empty);

                                    // Breaking with register false lets the outer loop switch to
                                    // the login form.
                                    register = false;

                                    Tooltip.SetImportant("Check your email", "You should receive an email from accounts@flamberge.example.\nGo click the link to authorize your account.");
                                    break;
                                }
                                else
                                {
                                    Log("Registration failed.");
                                    Tooltip.SetImportant("Registration Failed", "Registration failed.");
                                }
                            }
                            else
                            {
                                Log("Server did not respond.");
                                Tooltip.SetImportant("No connection", "Server did not respond.");
                            }
                        }
                    }
                }
                else
                {
                    n01b_register_btn.gameObject.SetActive(false);
                }

                if(n01b_return_to_login_btn.ClickOff())
                {
                    register = false;
                    n01b_return_to_login_btn.ResetClicks();
                    break;
                }

                yield return 1;
            }

            while(register == false)
            {
                n01a_login_holder.SetActive(true);
                n01b_register_holder.SetActive(false);

                // Pressing Enter submits only while the login button is visible and one of the two
                // login fields has focus.
                bool can_proceed = n01a_login_btn.gameObject.activeSelf &&
                    (n01a_login_email_field.IsFocused() || n01a_login_pass_field.IsFocused()) &&
                    Input.GetKeyDown(KeyCode.Return);

                // A queued debug login submits without any click.
                if(n01a_login_btn.ClickOff() || can_proceed || !DEBUG_LOGIN.Equals(string.Empty))
                {
                    JSONObject jso = new JSONObject();
                    jso.AddField("email", n01a_login_email_field.Text());
                    // A remembered password is kept hashed, as it is sent; a typed one is hashed here.
                    string pass = n01a_login_pass_field.Text();
                    if(_pw.Equals(string.Empty) || !pass.Equals(_pw))
                        pass = NetIO.Encrypt(pass);
                    jso.AddField("pass", pass);

                    IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "login", jso.ToString());

                    UnityWebRequest www = null;

                    DEBUG_LOGIN = string.Empty;
                    while(ie.MoveNext())
                    {
                        www = (UnityWebRequest)ie.Current;
                        yield return 1;
                    }

                    JSONObject res_jso = null;
                    if(GoodToGo(www))
                    {
                        res_jso = new JSONObject(www.downloadHandler.text);
                    }

                    // Only replies carrying an id field reach the status checks; any failed or
                    // id-less reply is logged as the server being unavailable.
                    if(res_jso != null && res_jso.HasField("id"))
                    {
                        // With remembering on, the typed email and the sent, transformed password
                        // are stored for the next launch.
                        if(PlayerPrefs.GetInt("Net_Remember") == 1)
                        {
                            PlayerPrefs.SetString("Net_Email", n01a_login_email_field.Text());
                            PlayerPrefs.SetString("Net_Pass", pass);
                        }



                        string status = res_jso.GetField("status").ToString();
                        status = status.Replace("\"", string.Empty);

                        // Statuses are tested in this order and the first match wins, so a status
                        // containing both "authorized" and "banned" shows the authorization
                        // message.
                        if(status.Equals("error"))
                        {
                            Log("Login failed.");
                            Tooltip.SetImportant("Error", "Server error is preventing login.");
                        }
                        else if(status.Equals("login approved") && res_jso.HasField("id"))
                        {
                            Log("Login succeeded. Received player ID.");

                            PLAYER_ID = NetIO.JSOString(res_jso.GetField("id"));
                            PLAYER_NAME = NetIO.JSOString(res_jso.GetField("name"));
                            PLAYER_ICON_JSON = res_jso.GetField("icon");

                            // The player id goes to the socket connection before the lobby opens,
                            // so socket messages are tied to this player.
                            NetSocket.inst.SendPID(PLAYER_ID);

                            go_to = 0;

                            // The stored team configs are replaced entirely; a reply without teams
                            // leaves the player with none.
                            if(res_jso.HasField("teams"))
                            {
                                PLAYER_TEAM_CONFIGS.Clear();

                                List<JSONObject> jsos = res_jso.GetField("teams").list;

                                for(int i = 0; i < jsos.Count; i ++)
                                {
                                    Net_Team_Config t = new Net_Team_Config(jsos[i]);

                                    if(t != null)
                                        PLAYER_TEAM_CONFIGS.Add(t);
                                }
                            }
                            else
                            {
                                PLAYER_TEAM_CONFIGS.Clear();
                            }

                            if(res_jso.HasField("settings"))
                            {
                                // A reply without settings resets them to defaults instead of
                                // keeping those of an earlier login.
                                PLAYER_USER_SETTINGS = JsonUtility.FromJson<NetUserSettings>(res_jso.GetField("settings").ToString());
                            }
                            else
                            {
                                PLAYER_USER_SETTINGS = new NetUserSettings();
                            }

                            //Items
                            if(res_jso.HasField("item_unlocks"))
                            {
                                // Unlocks, banned items and banned jobs are each replaced only
                                // when their field is present; a missing field keeps the previous
                                // list.
                                JSONObject item_unlocks = res_jso.GetField("item_unlocks");
                                USER_UNLOCKED_ITEMS = new List<string>();
                                foreach(var k in item_unlocks.list)
                                {
                                    USER_UNLOCKED_ITEMS.Add(NetIO.JSOString(k));
                                }
                            }
                            if(res_jso.HasField("banned_items"))
                            {
                                JSONObject banned_items = res_jso.GetField("banned_items");
                                SERVER_BANNED_ITEMS = new List<string>();
                                foreach(var k in banned_items.list)
                                {
                                    SERVER_BANNED_ITEMS.Add(NetIO.JSOString(k));
                                }
                            }
                            if(res_jso.HasField("banned_jobs"))
                            {
                                JSONObject banned_jobs = res_jso.GetField("banned_jobs");
                                SERVER_BANNED_JOBS = new List<string>();
                                foreach(var k in banned_jobs.list)
                                {
                                    SERVER_BANNED_JOBS.Add(NetIO.JSOString(k));
                                }
                            }

                            // Notifications are queued here and shown by the lobby once it starts.
                            if(res_jso.HasField("notifications"))
                                AddNotifications(res_jso.GetField("notifications").list);

                            // go_to is already 0, so ending here makes Rtn_All open the lobby.
                            yield break;
                        }
                        else if(status.Contains("authorized"))
                        {
                            Log("That login has not been authorized! Check your email.");
                            Tooltip.SetImportant("Unauthorized", "Your account has not been authorized! Check your email.");
                        }
                        else if(status.Contains("banned"))
                        {
                            Tooltip.SetImportant("Banned", "Your account is banned.");
                        }
                        else if(status.Contains("closed") && status.Contains("test"))
                        {
                            Tooltip.SetImportant("Testing", "Server is currently down for testing.");
                        }
                        else
                        {
                            Log("Login denied.");
                            Tooltip.SetImportant("Denied", "Login is wrong/does not exist.");
                        }
                    }
                    else
                    {
                        Log("Server not available.");
                    }
                }
                if(n01a_go_to_register_btn.ClickOff())
                {
                    register = true;

                    Debug.Log("register...");

                    n01a_go_to_register_btn.ResetClicks();
                    break;
                }

                yield return 1;
            }
        }
    }

    /// <summary>
    /// Splits on ':' and uses the first part as the kind. "announce:Title/Body" shows title "Title"
    /// with message "Body", while "announce:Hello" shows "Announcement" with "Hello"; text after a
    /// second ':' or '/' is not shown.
    /// </summary>
    IEnumerator DoNotification(string note)
    {
        //first item becomes subject
        //second onwards: body
        string[] spl = note.Split(':');

        // Badge notes are passed whole to the award tooltip, which does its own parsing.
        if(spl[0].Equals("badge"))
        {
            Tooltip_Award.inst.Do(note);
        }
        else if(spl[0].Equals("announce"))
        {
            string[] spl2 = spl[1].Split('/');

            string notice_title = string.Empty;
            string notice_message = string.Empty;
            if(spl2.Length > 1)
            {
                notice_title = spl2[0];
                notice_message = spl2[1];
            }
            else
            {
                notice_title = "Announcement";
                notice_message = spl2[0];
            }

            Tooltip.SetImportant(notice_title, notice_message, true);
        }

        yield return 1;

        // Waiting for the tooltip to close keeps the next queued notification from replacing this
        // one.
        while(Tooltip.Active())
        {
            yield return 1;
        }
    }
    /// <summary>
    /// Loads the match list, then each frame shows first-time tips and queued notifications,
    /// handles refresh requests, row clicks, buttons, tabs, search and delete buttons, and fades
    /// the tab highlights.
    /// </summary>
    IEnumerator Rtn_00_Lobby()
    {
        // Clearing this makes a drafting screen opened from the lobby a plain party editor rather
        // than a match join.
        MATCH_TO_JOIN = null;
        

        Debug.Log("Back to lobby...");

        DeactivateHolders();

        p02_holder.SetActive(false);
        p00_holder.SetActive(true);

        List<Net_Match_Info> allMatches = new List<Net_Match_Info>();

        // -1 lets the first RefreshGameList pick "your matches" if any exist, otherwise "open
        // matches".
        p00_match_view_type = -1;

        p00_search_field.SetText(string.Empty);

        string prevSearch = string.Empty;

        float check_search_timer = 0f;

        yield return SC(RefreshGameList(allMatches));

        //So we don't immediately refresh twice. Just a little bit of latency is OK.
        float time_since_refresh = 0;

        // The profile flag is hidden unless the stored icon decodes to a texture.
        p00_edit_profile_flag.enabled = false;
        if(PLAYER_ICON_JSON != null)
        {
            Texture2D real = FlagPaint.JSONToTexture(PLAYER_ICON_JSON);
            if(real != null)
            {
                p00_edit_profile_flag.enabled = true;
                p00_edit_profile_flag.texture = real;
            }
        }

        SpriteRenderer your_match_sr = p00_your_matches_btn.GetComponent<SpriteRenderer>();
        SpriteRenderer open_match_sr = p00_open_matches_btn.GetComponent<SpriteRenderer>();
        SpriteRenderer full_match_sr = p00_full_matches_btn.GetComponent<SpriteRenderer>();
                
        yield return 1;

        while(true)
        {
            // The intro tips are shown once; the preference is set before they appear.
            if(!fgm.GetPref("Helped_MultiplayerIntro"))
            {
                fgm.SetPref("Helped_MultiplayerIntro", true);

                List<Tip> tips = new List<Tip>();
                tips.Add(new Tip("Multiplayer", "Welcome to multiplayer!\nMultiplayer is still a work in progress, but have a look around."));
                tips.Add(new Tip("Finding Matches", "At the top, there are several tabs + a search bar to find matches.", p00_open_matches_btn));
                tips.Add(new Tip("Creating Matches", "If you can't find any matches, create one.\nCreate as many matches as you like.", p00_create_match_button));
                tips.Add(new Tip("Leave/Come Back", "Matches persist while you're away/offline."));
                tips.Add(new Tip("Leave/Come Back", "If no one's online, create some matches and check back later."));
                tips.Add(new Tip("Leave/Come Back", "Your matches will stick around for 24 hours after the last activity."));
                tips.Add(new Tip("Design Parties", "For each battle, you must bring a party of units. Design your parties to your liking.", p00_draft_team_btn));

                Tooltip.SetImportant(tips);

                while(Tooltip.Active())
                {
                    yield return 1;
                }
            }



            // Notifications are taken from the front one at a time, each waiting for its tooltip
            // to close.
            if(notifications.Count > 0)
            {
                while(notifications.Count > 0)
                {
                    string n = notifications[0];
                    notifications.RemoveAt(0);

                    yield return SC(DoNotification(n));
                }
            }

            this.cover_everything = false;
            yield return 1;

            time_since_refresh += Time.deltaTime;
            // A countdown's refresh request is honored at most once every five seconds.
            if(TimeoutCountdown.TIME_OUT_REQUESTING_REFRESH && time_since_refresh > 5f)
            {
                time_since_refresh = 0f;

                yield return SC(RefreshGameList(allMatches));
                TimeoutCountdown.TIME_OUT_REQUESTING_REFRESH = false;
            }

            // The clicked row index matches allMatches, which also holds null entries for label
            // rows; ConfigureGameLabel marks those buttons inactive.
            int click = p00_game_buttons.CurrentClickOff();
            if(click >= 0)
            {
                Net_Match_Info nmi = allMatches[click];

                soundPlayer.PlayFromResources("sounds/equipKeyLow", 0.6f, 1f);

                this.cover_everything = true;

                int desired_team = -1;

                bool abort = false;

                // Co-op matches request team 0; otherwise the team stays -1 unless JoinMatch asks
                // the player to pick one.
                string gmType = nmi.gamemode.ToLower();
                if(gmType.Contains("coop"))
                {
                    desired_team = 0;
                }


                if(!abort)
                {
                    yield return SC(JoinMatch(nmi, desired_team));
                }


                // JoinMatch changes go_to to 2 or 3 only on a successful join; if it is still 0
                // the join failed or was cancelled and the lobby continues.
                if(go_to != 0)
                {
                    yield break;
                }
            }
            else if(p00_user_settings_button.ClickOff())
            {
                NetNotificationSettings.OpenSettings();
            }
            else if(p00_create_match_button.ClickOff())
            {
                go_to = 1;
                yield break;
            }
            else if(p00_draft_team_btn.ClickOff())
            {
                go_to = 2;
                yield break;
            }
            else if(p00_edit_profile_btn.ClickOff())
            {
                go_to = 4;
                yield break;
            }
            else if(NetSocket.req_REFRESH_GAME_LIST)
            {
                // A socket-requested refresh fetches a fresh list from the server.
                yield return SC(RefreshGameList(allMatches));
            }
            else if(p00_your_matches_btn.ClickOff())
            {
                // Tab switches clear the search and re-filter the cached response without a new
                // request.
                p00_match_view_type = 0;

                prevSearch = string.Empty;
                p00_search_field.SetText(string.Empty);

                yield return SC(RefreshGameList(allMatches, true, true));
            }
            else if(p00_open_matches_btn.ClickOff())
            {
                p00_match_view_type = 1;
                
                prevSearch = string.Empty;
                p00_search_field.SetText(string.Empty);

                yield return SC(RefreshGameList(allMatches, true, true));
            }
            else if(p00_full_matches_btn.ClickOff())
            {
                p00_match_view_type = 2;
                
                prevSearch = string.Empty;
                p00_search_field.SetText(string.Empty);

                yield return SC(RefreshGameList(allMatches, true, true));
            }

            // A non-empty search is applied when the timer runs out and then waits 0.05 s before
            // the next one; clearing the box re-filters at once.
            if(p00_search_field.Text() != prevSearch)
            {
                if(p00_search_field.Text().Length > 0)
                {
                    check_search_timer -= Time.deltaTime;
                    if(check_search_timer <= 0)
                    {
                        check_search_timer = 0.05f;

                        prevSearch = p00_search_field.Text();
                        
                        yield return SC(RefreshGameList(allMatches, true, true, prevSearch));
                    }
                }
                else
                {
                    check_search_timer = 0.05f;

                    prevSearch = p00_search_field.Text();
                        
                    yield return SC(RefreshGameList(allMatches, true, true, string.Empty));
                }
            }

            // Looked up each frame; the search box needs a child named "BG" with a SpriteRenderer.
            SpriteRenderer search_sr = p00_search_field.transform.Find("BG").GetComponent<SpriteRenderer>();

            // Tabs sit at 0.5 alpha and the active one goes to 1; while search text is present
            // only the search box is highlighted.
            float y = 0.5f;
            float o = 0.5f;
            float f = 0.5f;
            float t = 0.5f;
            if(p00_search_field.Text().Equals(string.Empty))
            {
                switch(p00_match_view_type)
                {
                    case 0: y = 1f;     break;
                    case 1: o = 1f;     break;
                    case 2: f = 1f;     break;
                }
            }
            else
            {
                t = 1f;
            }


            // Each row's fifth extra object is its delete button, which ConfigureGameListButton
            // activates only for matches whose first listed name is the player's.
            for(int i = 0; i < p00_game_buttons.numButtons; i ++)
            {
                menuButton mb = p00_game_buttons.AllButtons()[i];

                menuButton delC = mb.config_others[4].GetComponent<menuButton>();

                if(mb != null && delC != null && delC.gameObject.activeSelf && delC.ClickOff())
                {
                    Tooltip_Choice.inst.Do("Delete this match?", "Delete", "Cancel");

                    while(Tooltip.Active())
                        yield return 1;

                    // Choice 0 is "Delete"; the deletion counts as done only with a 2xx reply
                    // whose text contains "deleted", after which the list is fetched again.
                    if(Tooltip_Choice.CHOICE_MADE == 0)
                    {
                        Debug.Log("Trying to delete game.");

                        JSONObject jso = new JSONObject();
                        jso.AddField("mid", allMatches[i].id);
                        jso.AddField("pid", PLAYER_ID);

                        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "deletegame", jso.ToString());

                        UnityWebRequest www = null;
                        while(ie.MoveNext())
                        {
                            www = (UnityWebRequest)ie.Current;
                            yield return 1;
                        }

                        if(GoodToGo(www) && www.downloadHandler.text.Contains("deleted"))
                        {
                            Tooltip.SetImportant("Game Deleted", "Game was deleted.");
                            yield return SC(RefreshGameList(allMatches));
                        }
                        else
                        {
                            Tooltip.SetImportant("Error", "Error trying to delete game.");
                        }
                    }
                }
            }

            tools.MoveAlphaTo(your_match_sr, y, Time.deltaTime * 8f);
            tools.MoveAlphaTo(open_match_sr, o, Time.deltaTime * 8f);
            tools.MoveAlphaTo(full_match_sr, f, Time.deltaTime * 8f);
            tools.MoveAlphaTo(search_sr, t, Time.deltaTime * 8f);
        }
    }


    /// <summary>
    /// Asks in turn about a version mismatch, a password for locked matches not yet joined, and a
    /// team for free-for-all matches not yet joined; a cancel at any step uncovers the screen and
    /// returns without changing go_to.
    /// </summary>
    IEnumerator JoinMatch(Net_Match_Info nmi, int desired_team)
    {
        // Names are cleared before the socket refills them from the join reply.
        NAMES_IN_GAME.Clear();

        JSONObject jsoo = new JSONObject();
        jsoo.AddField("pid", PLAYER_ID);
        jsoo.AddField("mid", nmi.id);
        jsoo.AddField("pass", string.Empty);

        if(!nmi.game_version.Equals(version.GetDisplayVersion()))
        {
            Tooltip_Choice.inst.Do("Version mismatch. Game /may/ not be stable.", "Continue", "Go Back", true);
            
            yield return 1;

            while(Tooltip.Active())
                yield return 1;

            // Choice 0 is "Continue"; anything else cancels the join.
            if(Tooltip_Choice.CHOICE_MADE != 0)
            {
                this.cover_everything = false;
                yield break;
            }
        }

        //If this is a password locked game AND you're not already in it.
        if(nmi.req_password && nmi.your_cid < 0)
        {
            Tooltip_EnterPassword.inst.Do();
            yield return 1;

            while(Tooltip.Active())
                yield return 1;

            yield return 1;

            // An empty password counts as cancelling the prompt.
            if(Tooltip_EnterPassword.PASSWORD_ENTERED.Equals(string.Empty))
            {
                this.cover_everything = false;
                yield break;
            }

            jsoo.SetField("pass", Tooltip_EnterPassword.PASSWORD_ENTERED);
        }

        //Teams must be selected since this is a free-for-all, unless you're already in.
        if(nmi.gamemode.ToLower().Contains("free") && nmi.your_cid < 0)
        {
            Tooltip_TeamSelect.inst.Do();

            while(Tooltip.Active())
                yield return 1;

            yield return 1;
            
            if(Tooltip_TeamSelect.DESIRED_TEAM >= 0)
            {
                desired_team = Tooltip_TeamSelect.DESIRED_TEAM;
            }
            else
            {
                this.cover_everything = false;
                yield break;
            }

            yield return 1;
        }


        // The team is added only after the prompts, since the free-for-all prompt can change it.
        jsoo.AddField("desired_team", desired_team);
        IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "joingame", jsoo.ToString());
        JSONObject _ret = new JSONObject();
        // RunWWWRtn fills _ret with a "data" field only after a 2xx reply has been parsed on its
        // worker thread.
        yield return SC(RunWWWRtn(ie, _ret));

        if(!_ret.HasField("data"))
        {
            Log("Could not join match.");
        }
        else
        {
            JSONObject jso2 = _ret.GetField("data");

            string status = jso2.GetField("status").ToString().Replace("\"", string.Empty);
            Log(status);

            // Any status containing "wrong" is treated as a rejected password.
            if(status.ToLower().Contains("wrong"))
            {
                Tooltip.SetImportant(string.Empty, "Password is incorrect.");
                this.cover_everything = false;
                yield break;
            }



            int cid = NetIO.JSOInt(jso2.GetField("cid"), -1);
            int team = NetIO.JSOInt(jso2.GetField("team"), -1);

            NetSocket.inst.ReceivePlayerNames(jso2);
            NetSocket.inst.ReceivePlayerIcons(jso2);

            yield return 1;

            // Only these two exact statuses enter the match; a status containing "full" shows a
            // message, and any other leaves the player in the lobby.
            if(status.Equals("Joining new game.") || status.Equals("Resuming your game."))
            {
                if(!jso2.HasField("states"))
                {
                    Log("Game is invalid and contains no states.");
                    Tooltip.SetImportant("Game invalid", "Issue: Match is invalid and contains no game states.");
                    this.cover_everything = false;
                    yield break;
                }

                Log("Your CID is..." + cid + ".");
                PLAYER_CID = cid;

                Log("Your team is " + team);
                PLAYER_TEAM = team;

                CURRENT_MATCH_ID = nmi.id;
                CURRENT_MATCH_STATES.Clear();
                CURRENT_MATCH = nmi;
                CURRENT_MATCH_REPORTED_OUTCOMES = new List<string>();

                // The turn must be reset here because ProcessStateList only raises CURRENT_TURN to
                // the highest turn among this player's own states.
                CURRENT_TURN = -1;

                PLAYER_TEAMS_IN_GAME = new List<int>();
                // The pteams list gives one team per CID; unreadable entries become -1.
                List<JSONObject> entries = jso2.GetField("pteams").list;

                for(int i = 0; i < entries.Count; i ++)
                {
                    PLAYER_TEAMS_IN_GAME.Add(NetIO.JSOInt(entries[i], -1));
                }


                // The socket joins the match room under this CID before chat history and states
                // are loaded.
                NetSocket.inst.JoinMatch(CURRENT_MATCH_ID, PLAYER_CID);
                yield return 1;

                yield return 1;

                NetChat.Clear();

                List<JSONObject> chatEntries = jso2.GetField("chat").list;
                for(int i = 0; i < chatEntries.Count; i ++)
                {
                    // Chat entries are parsed by JsonUtility, and a date_str field, when present,
                    // replaces the message's sent time.
                    NetChat.Message msg = JsonUtility.FromJson<NetChat.Message>(chatEntries[i].ToString());

                    if(chatEntries[i].HasField("date_str"))
                    {
                        msg.sent_time = NetIO.StringToDate(NetIO.JSOString(chatEntries[i].GetField("date_str")));
                    }

                    NetChat.inst.ReceiveChat(msg, true);
                }

                yield return 1;

                // CURRENT_MATCH has been set just above, which ProcessStateList needs for its
                // player count.
                ProcessStateList(jso2.GetField("states"));
                ProcessOutcomes(jso2.GetField("outcomes"));

                go_to = 3;

                // A pending draft sends the player to the drafting screen first with MATCH_TO_JOIN
                // set; that screen moves on to the match once a party is chosen.
                if(NEXT_STATE_TO_SUBMIT.Equals("draft"))
                {
                    go_to = 2;

                    MATCH_TO_JOIN = nmi;
                }

                this.cover_everything = false;

                yield break;
            }
            else if(status.ToLower().Contains("full"))
            {
                Tooltip.SetImportant("Match is full", "Cannot join. Match is full.");
            }
        }
    }

    /// <summary>
    /// A null argument keeps the previous outcomes; otherwise the list is replaced with one string
    /// per entry.
    /// </summary>
    void ProcessOutcomes(JSONObject outcomes)
    {
        if(outcomes == null)
            return;

        CURRENT_MATCH_REPORTED_OUTCOMES = new List<string>();

        foreach(var k in outcomes.list)
        {
            CURRENT_MATCH_REPORTED_OUTCOMES.Add(NetIO.JSOString(k));
        }
    }

    /// <summary>
    /// Rebuilds the current turn, the owed state and the readiness flags from the server list.
    /// Example with two players and own CID 0: drafts from CIDs 0 and 1 on turn -1 plus own resting
    /// on turn 0 give CURRENT_TURN 0, owed state "orders", zero of two orders, so
    /// HAS_STATES_FOR_EXECUTE is false and ORDERS_RECEIVED is [false, false].
    /// </summary>
    void ProcessStateList(JSONObject jso, int after_turn = -2)
    {
        List<JSONObject> go_states = jso.list;

        // This first value is always overwritten once the turn is known below.
        NEXT_STATE_TO_SUBMIT = "draft";
        // The tally arrays are indexed by state CID, so every CID in the list must be below
        // req_players.
        bool[] has_resting = new bool[CURRENT_MATCH.req_players];
        bool[] has_orders = new bool[CURRENT_MATCH.req_players];
        bool[] has_drafted = new bool[CURRENT_MATCH.req_players];

        //Remove all states from this turn onwards.
        for(int i = 0; i < CURRENT_MATCH_STATES.Count; i ++)
        {
            // States at or after after_turn are replaced by the incoming ones; stepping i back
            // keeps the element that shifted into place from being skipped.
            if(CURRENT_MATCH_STATES[i].turn >= after_turn)
            {
                CURRENT_MATCH_STATES.RemoveAt(i);
                i--;
            }
        }

        //First, determine CURRENT_TURN and NEXT_STATE_TO_SUBMIT, if applicable.
        for(int i = 0; i < go_states.Count; i ++)
        {
            JSONObject jso2 = go_states[i];

            int turn = NetIO.JSOInt(jso2.GetField("turn"), -1);            

            // Only this player's states can move the turn, and it never moves backward.
            if(CURRENT_TURN < turn)
            {
                if(PLAYER_CID == NetIO.JSOInt(jso2.GetField("cid"), -1))
                {
                    CURRENT_TURN = turn;
                }
            }
        }
        
        // On turn -1 a draft is owed; on any later turn a resting state is owed until this
        // player's own states show otherwise.
        if(CURRENT_TURN == -1)
        {
            NEXT_STATE_TO_SUBMIT = "draft";
        }
        else
        {
            NEXT_STATE_TO_SUBMIT = "resting";
        }

        //All states for evaluation
        for(int i = 0; i < go_states.Count; i ++)
        {
            JSONObject jso2 = go_states[i];

            gameState gs = gameState.FromJSON(jso2.GetField("data"));

            Net_GameState_Container nsc = new Net_GameState_Container(gs, NetIO.JSOString(jso2.GetField("st_type")), NetIO.JSOInt(jso2.GetField("turn"), -1), NetIO.JSOInt(jso2.GetField("cid"), -1), NetIO.JSOString(jso2.GetField("_id")));

            Log("Receiving state ... " + nsc.id);

            // Older states were already counted when finding the turn but are not stored again,
            // because they were kept in the local list.
            if(nsc.turn < after_turn)
            {
                continue;
            }

            //Resting state submitted by me, for instance.
            if(PLAYER_CID == nsc.cid && CURRENT_TURN == nsc.turn)
            {
                //On turn -1, resting == draft
                if(CURRENT_TURN == -1)
                {
                    // On turn -1 the player's own draft means nothing more is owed.
                    if(nsc.st_type.Equals("draft"))
                    {
                        NEXT_STATE_TO_SUBMIT = string.Empty;
                    }
                }
                //Determining what state you should send next:
                //if resting, submit orders
                //if orders, check for orders received from everyone.
                //if all received, submit.
                else if(nsc.st_type.Equals("resting") && NEXT_STATE_TO_SUBMIT.Equals("resting"))
                {
                    // resting advances to orders only while "resting" is still owed, so an orders
                    // state seen earlier in the list is not undone by a later resting state.
                    NEXT_STATE_TO_SUBMIT = "orders";
                }
                else if(nsc.st_type.Equals("orders"))
                {
                    NEXT_STATE_TO_SUBMIT = string.Empty;
                }
                else
                {
                    Log("Unordinary state type encountered: " + nsc.st_type);
                }
            }


            //Check for resting states. Used for later.
            if(CURRENT_TURN == nsc.turn)
            {
                // The tally is for all players on the current turn: drafts on turn -1, resting and
                // orders later.
                if(CURRENT_TURN == -1)
                {
                    if(nsc.st_type.Equals("draft"))
                    {
                        has_drafted[nsc.cid] = true;
                    }
                }
                else if(nsc.st_type.Equals("resting"))
                {
                    has_resting[nsc.cid] = true;                
                }
                else if(nsc.st_type.Equals("orders"))
                {
                    has_orders[nsc.cid] = true;
                }
                else
                {
                    Log("Unordinary state type encountered: " + nsc.st_type);
                }
            }

            // A state whose data does not parse still counts toward the tally but is not stored
            // for compiling.
            if(gs != null)
                CURRENT_MATCH_STATES.Add(nsc);
        }

        //Now let's see if we have all the corresponding states for you to tick to the next turn.
        int num_rested = 0;
        int num_ordered = 0;
        int num_drafted = 0;
        // Example with three required players where two have sent orders: num_ordered is 2, below
        // 3, so execution stays unavailable.
        for(int i = 0; i < has_resting.Length; i ++)
        {
            if(has_resting[i])
                num_rested += 1;

            if(has_orders[i])
                num_ordered += 1;

            if(has_drafted[i])
                num_drafted += 1;
        }

        Log("Current turn: " + CURRENT_TURN);
        Log("Resting states for current turn ... " + num_rested + " / " + CURRENT_MATCH.req_players);
        Log("Order states for current turn ... " + num_ordered + " / " + CURRENT_MATCH.req_players);
        Log("Received drafts for current turn ... " + num_drafted + " / " + CURRENT_MATCH.req_players);


        int ALL_NEEDED_PHASES_RECEIVED = CURRENT_MATCH.req_players;

        // On turn -1 all drafts make START available; on later turns every required player must
        // have sent orders before EXECUTE appears.
        if(CURRENT_TURN == -1)
        {
            if(num_drafted >= ALL_NEEDED_PHASES_RECEIVED)
            {
                Log("All drafts received. Begin match when you like.");
                HAS_STATES_FOR_EXECUTE = true;
            }
            ORDERS_RECEIVED = new List<bool>(has_drafted);
        }
        else
        {
            if(num_ordered >= ALL_NEEDED_PHASES_RECEIVED)
            {
                Log("All states received. Execute when you like.");
                HAS_STATES_FOR_EXECUTE = true;
            }
            else
            {
                HAS_STATES_FOR_EXECUTE = false;
            }
            ORDERS_RECEIVED = new List<bool>(has_orders);
        }
    }

    /// <summary>
    /// Yields each request object to Unity while it runs, then parses the reply on a worker thread
    /// and polls once per frame; the parsed object is added to _return under "data".
    /// </summary>
    IEnumerator RunWWWRtn(IEnumerator rtn, JSONObject _return)
    {
        IEnumerator ie = rtn;
        UnityWebRequest www = null;
        while(ie.MoveNext())
        {
            www = (UnityWebRequest)ie.Current;
            yield return www;
        }

        if(GoodToGo(www))
        {
            jso_thread_return = null;
            jso_thread_pass = www.downloadHandler.text;
            jso_thread_finished = false;

            // The thread fields are shared, so only one RunWWWRtn may be parsing at a time.
            jso_thread = new Thread(this.HandleDownloadToJson);
            jso_thread.Start();
            while(!jso_thread_finished)
            {
                yield return 1;
            }

            jso_thread = null;

            _return.AddField("data", jso_thread_return);
        }
        else
        {
            Debug.Log("Nothing!");
        }
    }

    /// <summary>
    /// Runs on the worker thread; setting the finished flag after the assignment means the polling
    /// loop never reads a partial result.
    /// </summary>
    void HandleDownloadToJson()
    {
        jso_thread_finished = false;

        this.jso_thread_return = new JSONObject(this.jso_thread_pass);

        jso_thread_finished = true;
    }
    /// <summary>
    /// Fills list with rows and null label entries, with labels holding one text per null in order.
    /// Example, view 0 with one match needing action and two ongoing: list is [null, A, null, B, C]
    /// and labels are ["YOUR MATCHES - ACTION REQUIRED", "YOUR MATCHES"].
    /// </summary>
    IEnumerator RefreshGameList(List<Net_Match_Info> list, bool configureButtons = true, bool use_loaded_matches = false, string search = "")
    {
        UnityWebRequest www = null;
        if(use_loaded_matches == false)
        {
            // A server fetch clears the socket's refresh request so the lobby does not fetch again
            // right away.
            NetSocket.req_REFRESH_GAME_LIST = false;

            JSONObject jso = new JSONObject();
            jso.AddField("pid", PLAYER_ID);           
            string bodyToSend = jso.ToString();

            IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "gamelist", bodyToSend);
            
            while(ie.MoveNext())
            {
                www = (UnityWebRequest)ie.Current;
                yield return 1;
            }
        }

        List<string> labels = new List<string>();

        // The cached response is used when requested and present; a cached request with nothing
        // cached has no request to check, so the list stays as it was.
        if(GoodToGo(www) || (last_loaded != null && use_loaded_matches == true))
        {
            JSONObject jso;

            if(last_loaded != null && use_loaded_matches == true)
                jso = last_loaded;           
            else   
                jso = new JSONObject(www.downloadHandler.text);

            list.Clear();

            Log("Receiving game list.");

            last_loaded = jso;


            
            JSONObject joined_matches = jso.GetField("joined_matches");
            JSONObject available_match = jso.GetField("available_matches");
            JSONObject full_match = jso.GetField("full_matches");


            // A non-empty search shows all three groups, each filtered by the match's Contains
            // test.
            bool searching = search.Length > 0;

            if(p00_match_view_type == -1)
            {
                //Start with your matches if you have any.
                if(joined_matches.list.Count > 0)
                {
                    p00_match_view_type = 0;
                }
                else
                {
                    p00_match_view_type = 1;
                }
            }

            //List YOUR MATCHES
            if(p00_match_view_type == 0 || searching)
            {
                List<Net_Match_Info> actionNeeded = new List<Net_Match_Info>();
                List<Net_Match_Info> yourMatches = new List<Net_Match_Info>();
                List<Net_Match_Info> yourFinishedMatches = new List<Net_Match_Info>();
                for(int i = 0; i < joined_matches.list.Count; i ++)
                {
                    Net_Match_Info n = JsonUtility.FromJson<Net_Match_Info>(joined_matches.list[i].ToString());

                    FixNMI(n, joined_matches.list[i]);

                    DateTime dt;
                    DateTime.TryParse(NetIO.JSOString(joined_matches.list[i].GetField("date_updated")), out dt);
                    n.date_updated = dt.ToUniversalTime();

                    if(searching && !n.Contains(search))
                    {
                        continue;
                    }

                    // Finished matches are those whose status mentions victory or defeat; of the
                    // rest, those needing action come first and the others follow.
                    if(n.status.ToLower().Contains("victory") || n.status.ToLower().Contains("defeat"))
                    {
                        yourFinishedMatches.Add(n);
                    }
                    else if(n.action_needed)
                    {
                        actionNeeded.Add(n);
                    }
                    else
                    {
                        yourMatches.Add(n);
                    }
                }

                if(actionNeeded.Count > 0)
                {
                    list.Add(null);
                    labels.Add("YOUR MATCHES - ACTION REQUIRED");
                }
                for(int i = 0; i < actionNeeded.Count; i ++)
                    list.Add(actionNeeded[i]);

                if(yourMatches.Count > 0)
                {
                    list.Add(null);
                    labels.Add("YOUR MATCHES");
                }
                for(int i = 0; i < yourMatches.Count; i ++)
                    list.Add(yourMatches[i]);

                if(yourFinishedMatches.Count > 0)
                {
                    list.Add(null);
                    labels.Add("FINISHED MATCHES");
                }
                for(int i = 0; i < yourFinishedMatches.Count; i ++)
                    list.Add(yourFinishedMatches[i]);
            }

            if(p00_match_view_type == 1 || searching)
            {
                if(available_match.list.Count > 0)
                {
                    list.Add(null);
                    labels.Add("AVAILABLE MATCHES");
                }

                for(int i = 0; i < available_match.list.Count; i ++)
                {
                    Net_Match_Info n = JsonUtility.FromJson<Net_Match_Info>(available_match.list[i].ToString());
                    FixNMI(n, available_match.list[i]);
                    
                    DateTime dt;
                    // The update time is parsed for every entry but only assigned to matches that
                    // pass the search filter.
                    DateTime.TryParse(NetIO.JSOString(available_match.list[i].GetField("date_updated")), out dt);

                    if(searching && !n.Contains(search))
                    {
                        continue;
                    }

                    n.date_updated = dt.ToUniversalTime();
                    list.Add(n);
                }
            }

            if(p00_match_view_type == 2 || searching)
            {
                if(full_match.list.Count > 0)
                {
                    list.Add(null);
                    labels.Add("FULL MATCHES");
                }

                for(int i = 0; i < full_match.list.Count; i ++)
                {
                    // Full matches go through JSONToNetMatchInfo, which parses and converts their
                    // date the same way.
                    Net_Match_Info n = JSONToNetMatchInfo(full_match.list[i]);

                    if(searching && !n.Contains(search))
                    {
                        continue;
                    }

                    list.Add(n);
                }
            }
        }
        else
        {
            // On failure list keeps its old contents, and the buttons below are rebuilt from them.
            Log("Could not refresh game list.");
        }

        if(configureButtons)
        {
            // An empty list gets one null entry shown as the "NO MATCHES AVAILABLE" label, so
            // allMatches also holds that null.
            bool lonely = false;
            if(list.Count == 0)
            {
                list.Add(null);
                lonely = true;
            }

            p00_game_buttons.numButtons = list.Count;
            p00_game_buttons.Refresh();


            // i walks the labels while n walks the rows; each null row takes the next label.
            int i = 0;
            for(int n = 0; n < list.Count; n ++)
            {
                if(lonely)
                {
                    ConfigureGameLabel(p00_game_buttons.AllButtons()[n], "NO MATCHES AVAILABLE");
                    break;
                }

                if(list[n] == null)
                {
                    string label = labels[i];
                    i ++;

                    ConfigureGameLabel(p00_game_buttons.AllButtons()[n], label);
                }
                else
                {
                    ConfigureGameListButton(p00_game_buttons.AllButtons()[n], list[n]);
                }
            }
        }
    }

    /// <summary>
    /// JsonUtility fills the plain fields, FixNMI adds names and icons, and the update time is
    /// parsed and converted to UTC; an unparseable date leaves DateTime's default value.
    /// </summary>
    Net_Match_Info JSONToNetMatchInfo(JSONObject jso)
    {
        Net_Match_Info n = JsonUtility.FromJson<Net_Match_Info>(jso.ToString());
        FixNMI(n, jso);
        
        DateTime dt;
        DateTime.TryParse(NetIO.JSOString(jso.GetField("date_updated")), out dt);
        n.date_updated = dt.ToUniversalTime();

        return n;
    }

    /// <summary>
    /// A request counts as good only if it exists, has no network error and returned a 2xx code:
    /// 204 passes, 304 and 500 fail.
    /// </summary>
    public static bool GoodToGo(UnityWebRequest www)
    {
        if(www == null)
            return false;

        if(www.isNetworkError)
            return false;

        if(www.responseCode / 100 != 2)
            return false;

        return true;
    }

    void FixNMI(Net_Match_Info nmi, JSONObject jso)
    {
        JSONObject iconsJSO = jso.GetField("icons");
        JSONObject namesJSO = jso.GetField("names");

        // Both arrays must be present; if either is missing, names and icons are left as
        // JsonUtility set them.
        if(iconsJSO == null || namesJSO == null)
            return;

        nmi.names = new string[namesJSO.list.Count];
        nmi.icons = new Texture2D[iconsJSO.list.Count];

        for(int i = 0; i < namesJSO.list.Count; i ++)
        {
            nmi.names[i] = NetIO.JSOString(namesJSO.list[i]);
        }

        for(int i = 0; i < iconsJSO.list.Count; i ++)
        {
            JSONObject flagJSO = iconsJSO.list[i];

            Texture2D flagImage = FlagPaint.JSONToTexture(flagJSO);

            nmi.icons[i] = flagImage;
        }
    }

    /// <summary>
    /// Label rows show the label sprite, hide the match sprite and are marked inactive, so clicks
    /// on them are not handled as joins.
    /// </summary>
    void ConfigureGameLabel(menuButton mb, string label)
    {
        mb.config_sprites[3].gameObject.SetActive(false);
        mb.config_sprites[4].gameObject.SetActive(true);
        mb.config_texts[6].text = label;
        mb.active = false;
    }

    /// <summary>
    /// Loads the timeout policy once, then sets the lock icons, up to four player slots with team
    /// colors, the delete button, the text fields and the timeout countdown for one match row.
    /// </summary>
    void ConfigureGameListButton(menuButton mb, Net_Match_Info info)
    {
        //Receive these from server
        if(timeout_days < 0)
        {
            // If policies have not arrived yet the values stay -1 and loading is retried on the
            // next call.
            if(NetSocket.server_policies != null)
            {
                timeout_days = NetIO.JSOInt(NetSocket.server_policies.GetField("match_timeout_days"), -1);
                timeout_hours = NetIO.JSOInt(NetSocket.server_policies.GetField("match_timeout_hours"), -1);
                timeout_minutes = NetIO.JSOInt(NetSocket.server_policies.GetField("match_timeout_minutes"), -1);
            }
        }


        mb.config_sprites[3].gameObject.SetActive(true);
        mb.config_sprites[4].gameObject.SetActive(false);
        mb.config_texts[6].text = string.Empty;
        mb.active = true;

        mb.config_sprites[5].gameObject.SetActive(false);
        mb.config_sprites[6].gameObject.SetActive(false);
        // A locked icon shows for password matches the player has not joined, an unlocked icon for
        // those already joined.
        if(info.req_password)
        {
            if(info.your_cid < 0)
            {
                //Locked
                mb.config_sprites[5].gameObject.SetActive(true);
            }
            else
            {
                //Unlocked
                mb.config_sprites[6].gameObject.SetActive(true);
            }
        }

        int j = 0;
        bool info_contains_your_name = false;
        bool info_contains_another_name = false;
        // Slot i shows name and icon i; once names or icons run out, the remaining slots are
        // hidden.
        for(int i = 0; i < 4; i ++)
        {
            NetPlayerFlag l = mb.config_others[i].GetComponent<NetPlayerFlag>();

            if(info.icons == null || info.icons.Length <= j || info.names.Length <= j)
            {
                l.gameObject.SetActive(false);
            }
            else
            {
                l.gameObject.SetActive(true);

                l.Configure(info.names[j], info.icons[j]);

                // Only the first name, which the row also shows as the creator, is compared with
                // the player's name, so the delete button appears only on matches the player
                // created.
                if(j == 0 && info.names[j].Equals(PLAYER_NAME))
                    info_contains_your_name = true;
                else
                    info_contains_another_name = true;

                j ++;
            }

            // teamC
            Transform tf = mb.config_others[i].transform.Find("Team");
            if(tf != null)
            {
                Image img = tf.GetComponent<Image>();
                if(img != null)
                {
                    if(info.pteams != null && info.pteams.Length > i)
                    {
                        // The slot color comes from ColorFromCID with this match's team value for
                        // the slot.
                        img.color = ColorFromCID(i, info.pteams[i]);
                        img.enabled = true;
                    }
                    else
                    {
                        img.enabled = false;
                    }
                }
            }
        }

        if(info_contains_your_name)
        {
            mb.config_others[4].gameObject.SetActive(true);
        }
        else
        {
            mb.config_others[4].gameObject.SetActive(false);
        }

        mb.config_texts[0].text = info.name;
        mb.config_texts[1].text = info.status;
        mb.config_texts[2].text = info.map;
        mb.config_texts[3].text = string.Empty;

        if(info.names != null && info.names.Length > 0)
        {
            mb.config_texts[3].text = "Created by " + info.names[0];
        }

        mb.config_sprites[1].gameObject.SetActive(info.action_needed);

        // The countdown ends at the last update plus the server timeout; with a policy of 1 day, 0
        // hours and 0 minutes that is 24 hours after the last activity.
        mb.config_texts[5].GetComponent<TimeoutCountdown>().timeOutDate = info.date_updated + new TimeSpan(timeout_days, timeout_hours, timeout_minutes, 0);
    }

    /// <summary>
    /// Set by JoinMatch when a draft is still owed and cleared on entering the lobby; the drafting
    /// screen reads it to choose between editing parties and joining.
    /// </summary>
    Net_Match_Info MATCH_TO_JOIN;
    /// <summary>
    /// True only while Rtn_02a_TestTeam runs its battle loop; InTestMode reports it.
    /// </summary>
    bool IN_TEST_MODE = false;

    IEnumerator Rtn_Retrieve_Matches(List<Net_Match_Info> list)
    {
        yield return 1;
    }

    /// <summary>
    /// Fills default power level 300 and unit limit 8, then validates each frame; create stays
    /// disabled while the name is short, a required password is short, or a numeric field has
    /// focus, so numbers are normalized before submit.
    /// </summary>
    IEnumerator Rtn_01_CreateMatch()
    {
        DeactivateHolders();

        p01_holder.SetActive(true);

        yield return 1;

        if(p01_match_powerlevel.Text().Equals(string.Empty))
            p01_match_powerlevel.SetText("300");

        if(p01_match_unitlimit.Text().Equals(string.Empty))
            p01_match_unitlimit.SetText("8");

        while(true)
        {
            yield return 1;

            bool can_create = true;

            if(p01_match_name.Text() == null || p01_match_name.Text().Length < 3)
            {
                can_create = false;
            }

            // Password protection comes from a preference; when on, the field appears and needs at
            // least two characters.
            if(fgm.GetPref("Net_CreateMatch_PwProtection"))
            {
                p01_pw_field.gameObject.SetActive(true);

                if(p01_pw_field.Text() == null || p01_pw_field.Text().Length < 2)
                {
                    can_create = false;
                }
            }
            else
            {
                p01_pw_field.gameObject.SetActive(false);
            }

            if(fgm.GetPref("Net_CreateMatch_TurnTimer"))
            {
                p01_timeout_hrs.gameObject.SetActive(true);
                p01_timeout_mins.gameObject.SetActive(true);
                p01_timeout_secs.gameObject.SetActive(true);
            }
            else
            {
                p01_timeout_hrs.gameObject.SetActive(false);
                p01_timeout_mins.gameObject.SetActive(false);
                p01_timeout_secs.gameObject.SetActive(false);
            }

            menuTextField[] timers = new menuTextField[]{
                p01_timeout_hrs,
                p01_timeout_mins,
                p01_timeout_secs
            };
            // Empty timer fields without focus become "0", so int.Parse below always gets a
            // number.
            foreach(menuTextField timer in timers)
            {
                if(!timer.IsFocused())
                {
                    if(timer.Text().Equals(string.Empty))
                        timer.SetText("0");
                }
            }


            menuTextField mtf = p01_match_powerlevel;
            if(!mtf.IsFocused())
            {
                if(mtf.Text().Equals(string.Empty))
                    mtf.SetText(MultiplayerCosts.cost_unit + string.Empty);

                // The power level is rounded down to a multiple of 10 and clamped between
                // cost_unit and 800; for example "347" becomes 340 and "1234" becomes 1230 and
                // then 800.
                int i = parseHelper.ParseInt(mtf.Text());

                int j = i;

                //Round down to 10.
                j = (j / 10) * 10;
                
                j = Mathf.Clamp(j, MultiplayerCosts.cost_unit, 800);
                if(i != j)
                {
                    mtf.SetText(j.ToString());
                }
            }
            else
            {
                can_create = false;
            }

            mtf = p01_match_unitlimit;
            if(!mtf.IsFocused())
            {
                if(mtf.Text().Equals(string.Empty))
                    mtf.SetText("1");

                // The unit cap is 12 for up to two players and 24 divided by the player count
                // above that, with integer division: 3 players give 8, 4 give 6, 5 give 4.
                int i = parseHelper.ParseInt(p01_match_numplayers.captionText.text);

                int upperLimit = 12;
                if(i > 2)
                {
                    upperLimit = 24 / i;
                }
                int j = parseHelper.ParseInt(mtf.Text());

                // The typed limit is clamped to 1 through the cap; with 4 players a typed 10
                // becomes 6.
                int k = Mathf.Clamp(j, 1, upperLimit);
                if(j != k)
                {
                    mtf.SetText(k.ToString());
                }
            }
            else
            {
                can_create = false;
            }



            p01_create_button.SetActive(can_create);

            if(can_create && p01_create_button.isActiveAndEnabled && p01_create_button.ClickOff())
            {
                foreach(menuTextField mtft in timers)
                {
                    if(mtft.Text().Equals(string.Empty))
                        mtft.SetText("0");
                }


                int[] plevels = new int[]{ 100, 300, 500 };

                Net_Match_Submission nms = new Net_Match_Submission();
                nms.map = p01_match_map.captionText.text;
                nms.name = p01_match_name.Text();
                nms.req_players = parseHelper.ParseInt(p01_match_numplayers.captionText.text);
                nms.gamemode = p01_match_gamemode.captionText.text;
                nms.point_limit = parseHelper.ParseInt(p01_match_powerlevel.Text());
                nms.unit_limit = parseHelper.ParseInt(p01_match_unitlimit.Text());
                nms.pass = string.Empty;
                nms.game_version = version.GetDisplayVersion();

                if(fgm.GetPref("Net_CreateMatch_PwProtection"))
                    nms.pass = p01_pw_field.Text();

                nms.pid = PLAYER_ID;
                nms.desired_team = -1;
                nms.turn_timeout = fgm.GetPref("Net_CreateMatch_TurnTimer");

                int to_h = 0;
                int to_m = 0;
                int to_s = 0;

                // The timer fields were just set to "0" when empty, so these parses only see
                // number text from the fields.
                to_h = int.Parse(p01_timeout_hrs.Text());
                to_m = int.Parse(p01_timeout_mins.Text());
                to_s = int.Parse(p01_timeout_secs.Text());

                nms.turn_timeout_hrs = to_h;
                nms.turn_timeout_mins = to_m;
                nms.turn_timeout_secs = to_s;

                // Free-for-all matches need the creator's team first; cancelling the team prompt
                // skips posting, so GAME_TO_JOIN stays null and the screen returns to the lobby.
                if(nms.gamemode.ToLower().Contains("free"))
                {
                    Tooltip_TeamSelect.inst.Do();

                    while(Tooltip.Active())
                        yield return 1;

                    if(Tooltip_TeamSelect.DESIRED_TEAM >= 0)
                    {
                        nms.desired_team = Tooltip_TeamSelect.DESIRED_TEAM;

                        yield return SC(PostGame(nms, true));
                    }
                }
                else
                {
                    yield return SC(PostGame(nms, true));
                }


                // A created match is joined at once with team -1, and JoinMatch decides the next
                // screen; GAME_TO_JOIN is cleared afterwards so it is not joined again.
                if(GAME_TO_JOIN != null)
                {
                    yield return SC(JoinMatch(GAME_TO_JOIN, -1));
                    
                    GAME_TO_JOIN = null;
                    yield break;
                }
                else
                {
                    go_to = 0;
                    yield break;
                }
            }
            else if(p01_back_button.ClickOff())
            {
                go_to = 0;
                yield break;
            }
        }
    }


    /// <summary>
    /// Runs in two modes chosen by MATCH_TO_JOIN: editing parties with only a close button, or
    /// choosing a party for a match with back and go buttons; every exit first saves all party
    /// configs to the server.
    /// </summary>
    IEnumerator Rtn_02_DraftTeam()
    {
        DeactivateHolders();


        p02_holder.SetActive(true);

        p02_holder.GetComponent<TeamDrafter>().SetTeamConfigs(PLAYER_TEAM_CONFIGS);
        p02_holder.GetComponent<TeamDrafter>().Reenable();

        
        // The drafter's static joining_match is set too, so the drafter knows which match's limits
        // apply.
        Net_Match_Info match_to_join = MATCH_TO_JOIN;
        TeamDrafter.joining_match = match_to_join;

        if(match_to_join == null)
        {
            p02_title_text.text = "CONFIGURE PARTIES";
            p02_go_btn.SetActive(false);
            p02_back_btn.SetActive(false);
            p02_close_btn.SetActive(true);
            p02_go_ghost.gameObject.SetActive(false);
        }
        else
        {
            p02_title_text.text = "CHOOSE A PARTY";
            p02_go_btn.SetActive(false);
            p02_back_btn.SetActive(true);
            p02_close_btn.SetActive(false);
            p02_go_ghost.gameObject.SetActive(true);
        }

        yield return 1;

        // The loop ends once a button has changed go_to.
        while(go_to == 2)
        {
            // Close or back returns to the lobby whether or not the save succeeds; only the log
            // line differs.
            if(p02_close_btn.ClickOff() || p02_back_btn.ClickOff())
            {
                match_to_join = null;
                TeamDrafter.joining_match = null;

                p02_holder.GetComponent<TeamDrafter>().SaveAndCloseUp();

                JSONObject jjj = new JSONObject();
                jjj.AddField("pid", PLAYER_ID);

                List<JSONObject> configs = new List<JSONObject>();
                for(int i = 0; i < PLAYER_TEAM_CONFIGS.Count; i ++)
                {
                    configs.Add(PLAYER_TEAM_CONFIGS[i].ToJSON());
                }

                jjj.AddField("teams", new JSONObject(configs.ToArray()));

                IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "save_team_configs", jjj.ToString());
                UnityWebRequest www = null;
                while(ie.MoveNext())
                {
                    www = (UnityWebRequest)ie.Current;
                    yield return 1;
                }

                if(GoodToGo(www))
                {
                    Log("Saved teams to server.");
                    go_to = 0;
                    break;
                }
                else
                {
                    Log("Could not save teams to server.");
                    go_to = 0;
                    break;
                }
            }
            if(match_to_join != null)
            {
                bool can_proceed = true;
                // Go is allowed only when the selected party has units, its cost is within the
                // point limit and its size within the unit limit; the ghost text shows why it is
                // disabled.
                if(TeamDrafter.inst.units_in_team == null || TeamDrafter.inst.units_in_team.Count == 0)
                {
                    p02_go_ghost.gameObject.SetActive(true);
                    p02_go_ghost.defaultText = "No units in selected team.";
                }
                else if(TeamDrafter.inst.current_cost > match_to_join.point_limit ||
                    TeamDrafter.inst.units_in_team.Count > match_to_join.unit_limit)
                {
                    p02_go_ghost.gameObject.SetActive(true);
                    p02_go_ghost.defaultText = "Team cost is over the match point limit.";
                }
                else
                {
                    p02_go_ghost.gameObject.SetActive(false);
                }


                p02_go_btn.SetActive(!p02_go_ghost.gameObject.activeSelf);
                if(p02_go_btn.isActiveAndEnabled && p02_go_btn.ClickOff())
                {
                    //Make sure team is saved in one place.
                    //Also send all teams to the server for storage.
                    TeamDrafter.inst.SaveAndCloseUp();

                    JSONObject jjj = new JSONObject();
                    jjj.AddField("pid", PLAYER_ID);

                    List<JSONObject> configs = new List<JSONObject>();
                    for(int i = 0; i < PLAYER_TEAM_CONFIGS.Count; i ++)
                    {
                        configs.Add(PLAYER_TEAM_CONFIGS[i].ToJSON());
                    }

                    jjj.AddField("teams", new JSONObject(configs.ToArray()));

                    IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "save_team_configs", jjj.ToString());
                    UnityWebRequest www = null;
                    while(ie.MoveNext())
                    {
                        www = (UnityWebRequest)ie.Current;
                        yield return 1;
                    }

                    // A successful save leads into the match; a failed save falls back to the
                    // lobby.
                    if(GoodToGo(www))
                    {
                        Log("Saved teams to server.");
                        go_to = 3;
                        yield break;
                    }
                    else
                    {
                        Log("Could not save teams to server.");
                        go_to = 0;
                        yield break;
                    }
                }
            }

            // Testing saves first, then runs the test battle and returns to this screen without
            // changing go_to.
            if(p02_test_btn.ClickOff())
            {
                p02_holder.GetComponent<TeamDrafter>().SaveAndCloseUp();

                JSONObject jjj = new JSONObject();
                jjj.AddField("pid", PLAYER_ID);

                List<JSONObject> configs = new List<JSONObject>();
                for(int i = 0; i < PLAYER_TEAM_CONFIGS.Count; i ++)
                {
                    configs.Add(PLAYER_TEAM_CONFIGS[i].ToJSON());
                }

                jjj.AddField("teams", new JSONObject(configs.ToArray()));

                IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "save_team_configs", jjj.ToString());
                UnityWebRequest www = null;
                while(ie.MoveNext())
                {
                    www = (UnityWebRequest)ie.Current;
                    yield return 1;
                }

                if(GoodToGo(www))
                {
                    Log("Saved teams to server.");
                }
                else
                {
                    Log("Could not save teams to server.");
                }

                yield return SC(Rtn_02a_TestTeam());
            }

            yield return 1;
        }


        yield break;
    }

    /// <summary>
    /// Spawns the inspected party twice on a test map, as CID 0 on team 0 and as CID 1 on team 1,
    /// returns control to team 0 with win and loss off, and runs until EXIT_TEST or a leave
    /// command.
    /// </summary>
    IEnumerator Rtn_02a_TestTeam()
    {
        this.cover_everything = true;

        yield return new WaitForSeconds(0.5f);

        // Clearing the gamemode keeps match rules out of the test battle.
        NetGamemodeManager.current = null;
        yield return 1;

        p02_holder.SetActive(false);

        p03_references = Instantiate(p03_references_prefab);
        CURRENT_MAP = NetGamesMap.SpawnMap("Test Map");

        player.inst.team = 0;
        player.inst.cid = 0;

        List<man> mm = new List<man>();
        mm.AddRange(PLAYER_TEAM_CONFIGS[TeamDrafter.inst.inspecting_team].units);

        // Configure and Spawn use the current player team and CID, which is why those are set
        // before each side is built.
        CURRENT_MAP.Configure(0, mm, false);

        yield return 1;

        yield return SC(CURRENT_MAP.Spawn(0));

        player.inst.team = 1;
        player.inst.cid = 1;

        mm = new List<man>();

        // The config is reloaded from serialization between the two spawns, so the second side is
        // built from a fresh load of the same party.
        PLAYER_TEAM_CONFIGS[TeamDrafter.inst.inspecting_team].ReloadViaSerialization();

        mm.AddRange(PLAYER_TEAM_CONFIGS[TeamDrafter.inst.inspecting_team].units);

        CURRENT_MAP.Configure(1, mm, false);

        yield return 1;

        yield return SC(CURRENT_MAP.Spawn(1));



        // The player is put back on team 0 so the test is controlled from the first side.
        player.inst.team = 0;
        player.inst.cid = 0;

        SetPrevents(PreventType.INTEST);

        manager.inst.canWin = false;
        manager.inst.canLose = false;

        EXIT_TEST = false;

        yield return 1;

        IN_TEST_MODE = true;

        yield return 1;
        yield return 1;

        this.cover_everything = false;

        UI_ElementSet.REFRESH_ALL();

        while(!EXIT_TEST)
        {
            if(systemMenu.LEAVE_MATCH_COMMAND)
            {
                systemMenu.LEAVE_MATCH_COMMAND = false;
                break;
            }

            yield return 1;
        }
        
        EXIT_TEST = false;
        IN_TEST_MODE = false;

        TestMapControls.inst.FullReset();

        SetPrevents(PreventType.MENU_STATIC);


        // Cleanup keeps match data, since the player has not left any match; the drafting screen
        // is shown again afterwards.
        yield return SC(Rtn_03d_Destruct(remove_match_data: false));
        
        p02_holder.SetActive(true);
    }
    
    public static bool InTestMode()
    {
        if(inst != null && inst.IN_TEST_MODE)
            return true;

        return false;
    }

    /// <summary>
    /// Destroys units, game states, the match references object, result screens, the map and
    /// lighting, then resets the camera over several frames; match identity and player lists are
    /// cleared only when remove_match_data is true.
    /// </summary>
    IEnumerator Rtn_03d_Destruct(bool remove_match_data = true)
    {
        if(manager.inst != null)
        {
            for(int i = 0; i < manager.AllUnits().Length; i ++)
            {
                unit u = manager.AllUnits()[i];
                if(u != null)
                {
                    Destroy(u.gameObject);
                }
            }
        }

        // Game states are destroyed and the index reset before the frame wait so nothing replays
        // against units that are going away.
        gameStateIndex.DestroyAll();
        gameStateIndex.ResetAll();
        manager.killBlips = true;

        yield return 1;

        if(p03_references != null)
        {
            Destroy(p03_references);
            p03_references = null;
        }

        // The winner and defeat objects are destroyed only when the total UI exists.
        if(totalUI.inst != null)
        {
            Destroy(winner.inst.gameObject);
            Destroy(defeat.inst.gameObject);
            Destroy(totalUI.inst.gameObject);
        }
        if(CURRENT_MAP != null)
        {
            Destroy(CURRENT_MAP.gameObject);
            CURRENT_MAP = null;
        }
        if(lightingEngine.inst != null)
        {
            if(lightingEngine.inst.gameObject != null)
                Destroy(lightingEngine.inst.gameObject);
        }

        camScript.inst.desiredPosition = Vector2.zero;
        camScript.inst.truePos = Vector2.zero;
        
        camScript.inst.SetOrth(128, true, true);
        NetChat.Clear();
        
        yield return 1;
        yield return 1;

        UI_ElementSet.REFRESH_ALL();

        yield return 1;

        // The camera is set and reset again across several frames so its final position ends at
        // the origin.
        camScript.inst.SetOrth(128, true, true);

        yield return 1;

        camScript.inst.Reset();

        yield return 1;

        camScript.inst.SetGlobalTruepos(Vector2.zero);
        camScript.inst.desiredPosition = Vector2.zero;
        camScript.inst.truePos = Vector2.zero;


        if(remove_match_data)
        {
            CURRENT_TURN = -1;
            CURRENT_TURN_CACHE = null;
            CURRENT_MATCH = null;
            CURRENT_MATCH_ID = string.Empty;
            CURRENT_MAP = null;

            NAMES_INMATCH.Clear();
            NAMES_IN_GAME.Clear();
            NAMES_ONLINE.Clear();
            CURRENT_MATCH_STATES.Clear();
        }
    }

    /// <summary>
    /// Builds the map and gamemode for CURRENT_MATCH, places or rebuilds units for the current
    /// turn, moves the camera, checks outcomes, and then loops each frame through the draft, rest,
    /// order and execute phases until the player leaves.
    /// </summary>
    IEnumerator Rtn_03_Match()
    {
        // Reset per match so the outcome prompt can appear again in a new match.
        outcome_confirmed_already_dont_do_it_again = false;

        HideUIElements hides = GetComponent<HideUIElements>();
        hides.hidePhaseButton = true;
        hides.hideTotalUI = true;

        // The cover stays up while the map and units are built.
        DeactivateHolders(false);

        p03_holder.SetActive(true);

        yield return 1;

        prevents.preventExecute = true;

        //Gamemodes.
        NetGamemodeManager.Initialize(CURRENT_MATCH, CURRENT_MATCH.date_created.Millisecond);
        // An outcome the server already reported for this player is applied to the gamemode at
        // once.
        if(!CURRENT_MATCH_REPORTED_OUTCOMES[this.PLAYER_CID].Equals(string.Empty))
        {
            NetGamemodeManager.current.outcome_reported = true;
            NetGamemodeManager.current.outcome_status = CURRENT_MATCH_REPORTED_OUTCOMES[this.PLAYER_CID];
        }




        string mapname = CURRENT_MATCH.map;

        CURRENT_MAP = NetGamesMap.SpawnMap(mapname);

        yield return 1;

        // The gamemode adjusts the map after it is spawned.
        NetGamemodeManager.current.Alter_Map();

        yield return 1;

        p03_references = Instantiate(p03_references_prefab);

        // Player team and CID are set before units are configured, since the map uses them.
        player.inst.team = PLAYER_TEAM;
        player.inst.cid = PLAYER_CID;

        yield return 1;
        yield return 1;
        
        manager.inst.canLose = false;
        manager.inst.canWin = false;

        yield return 1;

        yield return 1;

        UI_ElementSet.REFRESH_ALL();

        List<man> mm = new List<man>();

        // On turn -1 with a draft owed, the inspected party is adjusted by the gamemode and placed
        // for deployment; with the draft already sent, only this player's draft is compiled.
        if(CURRENT_TURN == -1)
        {
            SetPrevents(PreventType.INBATTLE_WAITING);

            if(NEXT_STATE_TO_SUBMIT.Equals("draft"))
            {
                inmatch_preparing = true;

                //First turn, I haven't drafted yet ...
                mm.AddRange(PLAYER_TEAM_CONFIGS[TeamDrafter.inst.inspecting_team].units);

                NetGamemodeManager.current.Alter_StartingUnits(mm);

                CURRENT_MAP.Configure(PLAYER_TEAM, mm);
            }
            else
            {
                // After this player's draft is sent, only their own draft state is compiled, since
                // others may not have drafted yet.
                inmatch_preparing = false;
                //Compile states and spawn immediately ...
                yield return SC(CompileStatesAndSet(CURRENT_TURN, "draft", PLAYER_CID));
            }
        }
        else
        {
            inmatch_preparing = false;

            // Later turns start the map dormant, and units come from compiled states rather than
            // the party.
            CURRENT_MAP.Configure(PLAYER_TEAM, mm, dormant: true);

            // With nothing owed, the turn's compile is called with resting_and_your_orders and cid
            // -1; otherwise all resting states of the turn are compiled.
            if(NEXT_STATE_TO_SUBMIT.Equals(string.Empty))
            {
                Log("RESTING_AND_YOUR_ORDERS");
                yield return SC(CompileStatesAndSet(CURRENT_TURN, "resting_and_your_orders", -1));
            }
            else
            {
                yield return SC(CompileStatesAndSet(CURRENT_TURN, "resting"));
            }
        }

        yield return 1;

        NetGamemodeManager.current.JoinGame();


        //and also do camera transition to unit.
        Vector2 pos = NetGamemodeManager.current.CameraPositionOfInterest();
        // The camera target is the gamemode's point of interest; failing that, the first spawn
        // point if there are no units, else the average position of the player's units, e.g. (0,0)
        // and (10,4) give (5,2).
        if(pos.magnitude == 0)
        {
            if(manager.numUnits == 0)
            {
                NetGamesMap_Spawn[] spawns = FindObjectsOfType<NetGamesMap_Spawn>();
                for(int i = 0; i < spawns.Length; i ++)
                {
                    if(spawns[i] != null)
                    {
                        pos = spawns[i].transform.position;
                        break;
                    }
                }
            }
            else
            {
                Vector2 poss = Vector2.zero;
                int counter = 0;
                for(int i = 0; i < manager.numUnits; i ++)
                {
                    unit u = manager.AllUnits()[i];

                    if(u != null && u.team == player.Team())
                    {
                        poss += (Vector2)u.transform.position;
                        counter ++;
                    }
                }
                if(counter > 0)
                    pos = poss / counter;
            }
        }

        // A zero vector means no target was found, and the camera stays put.
        if(pos.magnitude > 0)
        {
            yield return StartCoroutine(cutsceneActionReader.moveCamWithParamsStatic(pos, 1f, 0));
        }
        else
        {
            Debug.Log("Can't find a good spot...");
        }




        hides.hideTotalUI = false;

        yield return StartCoroutine(Rtn_03co_Check_Outcomes(short_menu_delay: true));

        hides.hidePhaseButton = false;
        
        prevents.preventUnitDrag = true;

        // Unit dragging is re-enabled each frame only while a draft or orders are owed.
        while(true)
        {
            prevents.preventUnitDrag = true;
            //Dragging only while drafting or ordering ...
            if(NEXT_STATE_TO_SUBMIT.Equals("draft") || NEXT_STATE_TO_SUBMIT.Equals("orders"))
            {
                prevents.preventUnitDrag = false;
            }


            yield return 1;

            // Leaving clears match identity and player lists and returns to the lobby; Rtn_All
            // then destroys the match objects.
            if(systemMenu.LEAVE_MATCH_COMMAND)
            {
                systemMenu.LEAVE_MATCH_COMMAND = false;
                NetSocket.inst.LeaveMatch();

                PLAYER_CID = -1;
                PLAYER_TEAM = -1;
                CURRENT_MATCH_ID = string.Empty;
                CURRENT_MATCH_STATES.Clear();
                NAMES_INMATCH.Clear();
                NAMES_IN_GAME.Clear();
                NAMES_ONLINE.Clear();

                go_to = 0;
                yield break;
            }

            // Turn -1: drafting, then waiting for every draft, then START.
            if(CURRENT_TURN == -1)
            {
                SetPrevents(PreventType.INBATTLE_WAITING);

                if(NEXT_STATE_TO_SUBMIT.Equals("draft"))
                {
                    prevents.preventUnitDrag = false;

                    NewPhaseButton.inst.SetCustom("SUBMIT", p03_submit_color);

                    if(NewPhaseButton.inst.Button().ClickOff())
                    {
                        camScript.DO_PULSE_EFFECT = true;
                        soundPlayer.PlayFromResources("sounds/staminaRelease_low", 1, 1 );

                        // Units are spawned before the draft is sent so the state captured by
                        // SendCurrentState includes them.
                        yield return StartCoroutine(CURRENT_MAP.Spawn(PLAYER_TEAM));
                        yield return 1;


                        float sss = LAST_SUCCESSFUL_SENDSTATE;
                        yield return StartCoroutine(SendCurrentState("draft", -1));
                        
                        // An unchanged send time stamp means the draft failed; "draft" stays owed
                        // so the player can press submit again.
                        if(sss.Equals(LAST_SUCCESSFUL_SENDSTATE))
                        {
                            Log("Unsuccessfully submitted draft state. Try again.");
                        }
                        else
                        {
                            NEXT_STATE_TO_SUBMIT = string.Empty;

                            ORDERS_RECEIVED[PLAYER_CID] = true;
                        }

                        inmatch_preparing = false;

                        continue;
                    }
                }
                else
                {
                    // States are fetched on the refresh button or a socket request; a failure is
                    // only logged and the next request retries.
                    if(p03_refresh_button.ClickOff() || NetSocket.req_REFRESH_STATES)
                    {
                        float sss = LAST_SUCCESSFUL_RECEIVESTATES;
                        yield return StartCoroutine(ReceiveGameStates(CURRENT_TURN));

                        if(sss.Equals(LAST_SUCCESSFUL_RECEIVESTATES))
                        {
                            Log("Unsuccessfully refreshed states. Trying again.");
                        }
                    }

                    if(HAS_STATES_FOR_EXECUTE)
                    {
                        NewPhaseButton.inst.SetCustom("START", p03_compile_color);
                        
                        if(NewPhaseButton.inst.Button().ClickOff())
                        {
                            camScript.DO_PULSE_EFFECT = true;
                            soundPlayer.PlayFromResources("sounds/staminaRelease_low", 1, 1 );

                            // START compiles every player's draft, moves to turn 0 and makes a
                            // resting state owed.
                            yield return SC(CompileStatesAndSet(CURRENT_TURN, "draft", -1));
                            yield return 1;

                            CURRENT_TURN = 0;
                            HAS_STATES_FOR_EXECUTE = false;
                            NEXT_STATE_TO_SUBMIT = "resting";

                            continue;
                        }
                    }
                    else
                    {
                        NewPhaseButton.inst.SetCustom("WAIT", p03_wait_color);
                    }
                }
            }
            else if(manager.GetCurrentState() == 0) //If it's deploying or preparing
            {
                // Manager state 0 is between executions: refresh, replay, then the owed-state
                // handling below.
                if(p03_refresh_button.ClickOff() || NetSocket.req_REFRESH_STATES)
                {
                    float sss = LAST_SUCCESSFUL_RECEIVESTATES;
                    yield return StartCoroutine(ReceiveGameStates(CURRENT_TURN));

                    if(sss.Equals(LAST_SUCCESSFUL_RECEIVESTATES))
                    {
                        Log("Unsuccessfully refreshed states. Trying again.");
                    }
                }





                // Replays turns from DO_REPLAY_FOR_TURN to CURRENT_TURN - 1, stopping after the
                // first when autoplay is off, then replays the captured present board.
                if(DO_REPLAY_FOR_TURN >= 0 && CURRENT_TURN > DO_REPLAY_FOR_TURN)
                {
                    // The present board is captured before replays overwrite it.
                    CURRENT_TURN_CACHE = new gameState(true);

                    for(int replay_turn = DO_REPLAY_FOR_TURN; replay_turn < CURRENT_TURN; replay_turn ++)
                    {
                        yield return StartCoroutine(DoNetReplay(replay_turn));

                        if(!UI_Replays.AutoPlay())
                        {
                            break;
                        }
                    }

                    DO_REPLAY_FOR_TURN = -1;
                    this._replaying = false;

                    CURRENT_TURN_CACHE.CreateReplay(-1);
                }



                // A resting state is sent automatically with no button; a failed send waits five
                // seconds before the loop tries again.
                if(NEXT_STATE_TO_SUBMIT.Equals("resting"))
                {
                    SetPrevents(PreventType.INBATTLE_WAITING);

                    prevents.preventUnitSelect = true;
                    prevents.preventUnitDrag = true;
                    prevents.preventExecute = true;

                    float sss = LAST_SUCCESSFUL_SENDSTATE;
                    yield return StartCoroutine(SendCurrentState("resting", CURRENT_TURN));
                    //Depends on status code returned.

                    if(sss.Equals(LAST_SUCCESSFUL_SENDSTATE))
                    {
                        Log("Unsuccessfully submitted resting state. Trying again in 5 seconds.");
                        yield return new WaitForSeconds(5f);
                    }
                    else
                    {
                        NEXT_STATE_TO_SUBMIT = "orders";
                    }

                    continue;
                }
                else if(NEXT_STATE_TO_SUBMIT.Equals("orders") && !NetGamemodeManager.current.outcome_reported)
                {
                    // Orders are only offered while the gamemode has no reported outcome; a
                    // successful send clears the owed state and marks this player's orders
                    // received.
                    NewPhaseButton.inst.SetCustom("SUBMIT", p03_submit_color);
                    SetPrevents(PreventType.INBATTLE_ORDERING);

                    prevents.preventExecute = true;
                    prevents.preventUnitSelect = false;
                    prevents.preventUnitDrag = false;


                    if(NewPhaseButton.inst.Button().ClickOff())
                    {
                        float sss = LAST_SUCCESSFUL_SENDSTATE;
                        yield return StartCoroutine(SendCurrentState("orders", CURRENT_TURN));

                        if(sss.Equals(LAST_SUCCESSFUL_SENDSTATE))
                        {
                            Log("Unsuccessfully submitted order state. Trying again.");
                        }
                        else
                        {
                            NEXT_STATE_TO_SUBMIT = string.Empty;

                            ORDERS_RECEIVED[PLAYER_CID] = true;

                            camScript.DO_PULSE_EFFECT = true;
                            soundPlayer.PlayFromResources("sounds/staminaRelease_low", 1, 1 );
                        }
                    }
                    else if(p03_compile_button.ClickOff())
                    {
                        // The compile button shows the turn's resting states without sending
                        // anything.
                        yield return SC(CompileStatesAndSet(CURRENT_TURN, "resting", -1));
                    }

                    continue;
                }
                else if(HAS_STATES_FOR_EXECUTE)
                {
                    // With every player's orders present, EXECUTE compiles all orders for the turn
                    // and starts the acting phase.
                    SetPrevents(PreventType.INBATTLE_ONLYEXECUTE);

                    prevents.preventExecute = true;
                    NewPhaseButton.inst.SetCustom("EXECUTE", NewPhaseButton.inst.colors[0].color);

                    if(NewPhaseButton.inst.Button().ClickOff())
                    {
                        camScript.DO_PULSE_EFFECT = true;
                        soundPlayer.PlayFromResources("sounds/staminaRelease_low", 1, 1 );

                        yield return SC(CompileStatesAndSet(CURRENT_TURN, "orders", -1));

                        manager.inst.ActingPhase(true);
                    }

                    continue;
                }
                else
                {
                    NewPhaseButton.inst.SetCustom("WAIT", p03_wait_color);
                    SetPrevents(PreventType.INBATTLE_WAITING);
                }
            }
            else if(manager.GetCurrentState() == 1)
            {
                // Manager state 1 is execution; the phase button only shows progress.
                NewPhaseButton.inst.SetCustom("...", p03_wait_color);
                SetPrevents(PreventType.INBATTLE_WAITING);


                // The turn advances once per execution because the flag is cleared in the same
                // step and only ProcessStateList sets it again.
                if(HAS_STATES_FOR_EXECUTE)
                {
                    CURRENT_TURN ++;
                    HAS_STATES_FOR_EXECUTE = false;
                    NEXT_STATE_TO_SUBMIT = "resting";
                }



                // Outcomes are checked each frame during execution and once more a few frames
                // after it ends.
                while(manager.GetCurrentState() == 1) //Don't decide anything during this ...
                {
                    yield return 1;

                    yield return StartCoroutine(Rtn_03co_Check_Outcomes());
                }

                yield return 1;
                yield return 1;
                yield return 1;


                yield return StartCoroutine(Rtn_03co_Check_Outcomes());
            }
        }
    }

    private bool outcome_confirmed_already_dont_do_it_again = false;
    /// <summary>
    /// Waits for open tooltips, then shows victory or defeat once per match; choice 1 ("Exit")
    /// covers the screen and sets the leave command that the match loop handles, while choice 0
    /// keeps the map viewable.
    /// </summary>
    IEnumerator Rtn_03co_Check_Outcomes(bool short_menu_delay = false)
    {
        while(Tooltip.Active())
        {
            yield return 1;
        }

        // Once an outcome has been confirmed, later checks in the same match do nothing.
        if(outcome_confirmed_already_dont_do_it_again)
            yield break;



        // An outcome reported by the server is copied into the gamemode if the gamemode has not
        // reported one itself.
        if(!NetGamemodeManager.current.outcome_reported && !CURRENT_MATCH_REPORTED_OUTCOMES[this.PLAYER_CID].Equals(string.Empty))
        {
            NetGamemodeManager.current.outcome_reported = true;
            NetGamemodeManager.current.outcome_status = CURRENT_MATCH_REPORTED_OUTCOMES[this.PLAYER_CID];
        }


        if(NetGamemodeManager.current != null && !NetGamemodeManager.current.outcome_status.Equals(string.Empty))
        {
            string s = NetGamemodeManager.current.outcome_status;

            if(s.Equals("victory"))
            {
                // If the win screen is not yet shown it is shown now, with a 1 s pause on match
                // entry and 3.5 s otherwise; if it is already shown the prompt follows after 2 s.
                if(!winner.inst.alreadyWon)
                {
                    outcome_confirmed_already_dont_do_it_again = true;

                    winner.Win(string.Empty);

                    if(short_menu_delay == false)
                    {
                        yield return new WaitForSeconds(3.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(1f);
                    }

                    Tooltip_Choice.inst.Do("Victory! Congratulations, you've won!", "View Map", "Exit", false);

                    while(Tooltip.Active())
                        yield return 1;

                    if(Tooltip_Choice.CHOICE_MADE == 1)
                    {
                        this.cover_everything = true;

                        totalUI.inst.Show();

                        yield return new WaitForSeconds(0.4f);

                        systemMenu.LEAVE_MATCH_COMMAND = true;
                        manager.ResetWinLoss();
                    }
                    else
                    {
                        partyMenu.inst.cam.enabled = true;

                        winner.inst.alreadyWon = false;
                        winner.inst.gameObject.SetActive(false);
                        manager.inst.alreadyWon = false;
                        manager.ResetWinLoss();

                        totalUI.inst.Show();
                    }
                }
                else
                {
                    yield return new WaitForSeconds(2f);

                    Tooltip_Choice.inst.Do("Victory! Congratulations, you've won!", "View Map", "Exit", false);

                    while(Tooltip.Active())
                        yield return 1;

                    if(Tooltip_Choice.CHOICE_MADE == 1)
                    {
                        this.cover_everything = true;

                        yield return new WaitForSeconds(0.4f);

                        systemMenu.LEAVE_MATCH_COMMAND = true;
                        manager.ResetWinLoss();
                    }
                    else
                    {
                        partyMenu.inst.cam.enabled = true;

                        winner.inst.alreadyWon = false;
                        winner.inst.gameObject.SetActive(false);
                        manager.inst.alreadyWon = false;
                        manager.ResetWinLoss();

                        totalUI.inst.Show();
                    }
                }
            }
            else if(s.Equals("eliminated") && !defeat.inst.defeatObject.activeSelf)
            {
                // Defeat is shown only while its object is inactive, so the same defeat is not
                // shown twice.
                outcome_confirmed_already_dont_do_it_again = true;

                defeat.inst.defeatObject.SetActive(true);

                yield return new WaitForSeconds(2f);

                Tooltip_Choice.inst.Do("Defeat! You've lost.", "View Map", "Exit", false);

                while(Tooltip.Active())
                    yield return 1;

                if(Tooltip_Choice.CHOICE_MADE == 1)
                {
                    this.cover_everything = true;

                    yield return new WaitForSeconds(0.4f);

                    systemMenu.LEAVE_MATCH_COMMAND = true;
                }
                else
                {
                    partyMenu.inst.cam.enabled = true;
                    defeat.inst.gameObject.SetActive(false);
                }
            }
        }
    }



    /// <summary>
    /// A replay only counts inside the match screen; reading this anywhere else also clears the
    /// replay flag.
    /// </summary>
    public static bool REPLAYING()
    {
        if(inst == null || inst.go_to != 3)
        {
            if(inst != null)
                inst._replaying = false;

            return false;
        }

        return inst._replaying;
    }

    /// <summary>
    /// Compiles the turn's orders, starts the acting phase with false, and waits until the manager
    /// returns to state 0 before the next turn replays.
    /// </summary>
    IEnumerator DoNetReplay(int turn)
    {
        _replaying = true;

        yield return StartCoroutine(CompileStatesAndSet(turn, "orders", -1));
        manager.inst.ActingPhase(false);

        while(manager.GetCurrentState() != 0)
        {
            yield return 1;
        }

        yield return 1;
    }

    /// <summary>
    /// Picks stored states of the given turn whose CID matches cid (or any when cid is -1) and
    /// whose type is _type, builds a gameState from them, creates its objects, waits a frame and
    /// creates the replay.
    /// </summary>
    IEnumerator CompileStatesAndSet(int turn, string _type = "resting", int cid = -1)
    {
        Log("Compiling states for turn " + turn + " and type " + _type);

        List<Net_GameState_Container> states = new List<Net_GameState_Container>();

        for(int i = 0; i < CURRENT_MATCH_STATES.Count; i ++)
        {
            Net_GameState_Container n = CURRENT_MATCH_STATES[i];

            if(n.turn == turn)
            {
                if(cid == -1 || cid == n.cid)
                {
                    if(n.st_type.Equals(_type))
                    {
                        states.Add(n);
                    }
                    else if(_type.Equals("resting_and_your_orders"))
                    {
                        // For resting_and_your_orders the test uses the cid argument, not each
                        // state's CID: with cid equal to PLAYER_CID only orders are taken,
                        // otherwise, including -1, only resting states.
                        if(cid == this.PLAYER_CID && n.st_type.Equals("orders"))
                            states.Add(n);
                        else if(cid != this.PLAYER_CID && n.st_type.Equals("resting"))
                            states.Add(n);
                    }
                }
            }
        }

        // The combined gameState creates its objects first; the replay is created a frame later,
        // after those objects exist.
        gameState gs = new gameState(states);
        gs.CreateAllNecessaryObjects(true);

        yield return 1;

        gs.CreateReplay();
    }

    bool _replaying = false;

    IEnumerator Rtn_03a_Match_Deploy()
    {
        yield return 1;
    }

    IEnumerator Rtn_03b_Match_GiveOrders()
    {
        yield return 1;
    }

    IEnumerator Rtn_03c_Match_Execute()
    {
        yield return 1;
    }

    /// <summary>
    /// Edits the player's flag: with no user given it fetches the player's own profile, showing an
    /// error and returning to the lobby on failure, and applying posts the new flag.
    /// </summary>
    IEnumerator Rtn_04_Profile(JSONObject user, bool my_profile_to_edit)
    {
        DeactivateHolders();

        if(user == null)
        {
            if(my_profile_to_edit)
            {
                JSONObject jsoj = new JSONObject();
                jsoj.AddField("dname", PLAYER_NAME);

                IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "getuserprofile", jsoj.ToString());

                UnityWebRequest www = null;
                while(ie.MoveNext())
                {
                    www = (UnityWebRequest)ie.Current;
                    yield return 1;
                }

                if(GoodToGo(www))
                {
                    user = new JSONObject(www.downloadHandler.text);
                }
                else
                {
                    Tooltip.SetImportant("Error", "Error receiving profile from server.");
                    go_to = 0;
                    yield break;
                }
            }
        }


        bool reset_random = false;

        JSONObject icoo = user.GetField("icon");
        if(icoo != null)
        {
            Texture2D real = FlagPaint.JSONToTexture(icoo);
            // A stored icon must decode to a 16 by 16 texture; anything else is reported as an
            // error and the screen returns to the lobby.
            if(real == null || real.width != 16 || real.height != 16)
            {
                Tooltip.SetImportant("Error", "Problem receiving profile from server.");
                go_to = 0;
                yield break;
            }

            p04_flagpaint.SetActual(real);
        }
        else
        {
            // A profile without an icon gets a random flag once the screen is showing.
            reset_random = true;
        }

        // EDIT PROFILE
        p04_holder.SetActive(true);

        p04_name.SetText(NetIO.JSOString(user.GetField("dname")));

        if(reset_random)
        {
            yield return 1;

            p04_flagpaint.ResetRandom();
        }


        while(true)
        {
            yield return 1;

            if(p04_applybtn.ClickOff())
            {
                JSONObject jsoj = new JSONObject();
                jsoj.AddField("pid", PLAYER_ID);
                jsoj.AddField("icon", p04_flagpaint.ToJSON());

                IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "update_icon", jsoj.ToString());

                UnityWebRequest www = null;
                while(ie.MoveNext())
                {
                    www = (UnityWebRequest)ie.Current;
                    yield return 1;
                }

                if(GoodToGo(www))
                {
                    // The cached icon changes only after the server accepts the update, so the
                    // lobby shows the new flag on return.
                    PLAYER_ICON_JSON = jsoj.GetField("icon");

                    go_to = 0;
                    yield break;
                }
                else
                {
                    Tooltip.SetImportant("Error", "There was an error on the server.");
                }
            }
            else if(p04_backbtn.ClickOff())
            {
                go_to = 0;
                yield break;
            }
        }
    }

    /// <summary>
    /// INTEST clears every prevention; for the other types, execution is prevented except in
    /// INBATTLE_ONLYEXECUTE, pan, zoom and highlight are prevented only in MENU_STATIC, and drag,
    /// select and enemy range inspection are allowed only in INBATTLE_ORDERING.
    /// </summary>
    void SetPrevents(PreventType pt)
    {
        if(pt == PreventType.INTEST)
        {
            prevents.preventExecute = false;
            prevents.preventPan = false;
            prevents.preventZoom = false;

            prevents.preventUnitHighlight = false;
            prevents.preventUnitDrag = false;
            prevents.preventUnitSelect = false;

            prevents.preventInspectEnemyRanges = false;
        }
        else
        {
            prevents.preventExecute = (pt != PreventType.INBATTLE_ONLYEXECUTE);

            // Example: INBATTLE_WAITING allows pan, zoom and highlight but prevents execution,
            // dragging, selection and range inspection.
            bool pan = pt == PreventType.MENU_STATIC;
            prevents.preventPan = pan;
            prevents.preventZoom = pan;

            prevents.preventUnitHighlight = pan;

            bool orders = pt == PreventType.INBATTLE_ORDERING;
            prevents.preventUnitDrag = !orders;
            prevents.preventUnitSelect = !orders;
            
            prevents.preventInspectEnemyRanges = !orders;
        }
    }

}
