/*
 * Drives the heads-up display for a networked match by polling the static NetGamesClient state
 * once per frame from a coroutine. When there is no client, no current match, go_to is not 3, or
 * the whole UI is hidden, everything is hidden. Otherwise it lays out one indicator per player,
 * shows or hides the turn countdown and moves the chat to match, and picks a status line. The
 * replay flag wins first, then the gamemode's outcome, then the client's to-do string.
 * substatus_text is a shared buffer: DoUpdate writes it and the coroutine then copies it to the
 * TextMesh. SetTimeout, called from outside, arms the countdown for one turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NetGameOverlay : MonoBehaviour
{
    /// <summary>
    /// Singleton handle assigned in Awake; if several overlays exist, the last one to wake wins.
    /// </summary>
    public static NetGameOverlay inst;
    public readOut status;
    public GameObject players_holder;
    public NetGameOverlay_PlayerIndicator initialPlayer;
    /// <summary>
    /// Pool of indicators. Index 0 is always the scene template, and clones are appended as more
    /// names appear; entries are never removed, only deactivated.
    /// </summary>
    List<NetGameOverlay_PlayerIndicator> players;
    /// <summary>
    /// While this holds any non-empty text, the coroutine hides players_holder right after DoUpdate
    /// has enabled it, so the player row and the substatus line never show together.
    /// </summary>
    public string substatus_text;
    public TextMesh substatus;
    public NetChat chat;
    public TimeoutCountdown timeout;
    public GameObject testMode_holder;
    /// <summary>
    /// The countdown is shown only while this equals NetGamesClient.GET_CURRENT_TURN(); it starts
    /// at -3 and SetTimeout replaces it.
    /// </summary>
    int timeout_turn = -3;

    int I(JSONObject jso, string field)
    {
        return NetIO.JSOInt(jso.GetField(field));
    }
    /// <summary>
    /// Expects a "time_end" object holding year, month, day, hour, minute and second fields, plus a
    /// "turn" field. The DateTime constructor throws ArgumentOutOfRangeException if any component
    /// is out of range, such as month 13.
    /// </summary>
    public void SetTimeout(JSONObject j)
    {
        JSONObject jso = j.GetField("time_end");

        DateTime dt = new DateTime(I(jso, "year"), I(jso, "month"), I(jso, "day"), I(jso, "hour"), I(jso, "minute"), I(jso, "second"));

        Debug.Log(dt);

        timeout.timeOutDate = dt;

        // Binds the deadline to a single turn, so the timer disappears on its own once the current
        // turn moves past it.
        timeout_turn = NetIO.JSOInt(j.GetField("turn"));
    }

    /// <summary>
    /// Starts with the status text, the substatus text and the player row cleared. The test-mode
    /// marker stays on until the first DoUpdate sets it from NetGamesClient.InTestMode().
    /// </summary>
    private void Awake()
    {
        inst = this;
        status.SetInstantText(string.Empty);

        players_holder.SetActive(false);

        players = new List<NetGameOverlay_PlayerIndicator>();

        // Seeds the pool with the template, so the first player reuses the scene object instead of
        // a clone.
        players.Add(initialPlayer);
        substatus.text = string.Empty;

        testMode_holder.SetActive(true);
    }
    Vector3 home;
    Vector3 init_player_pos;

    void Start()
    {
        StartCoroutine(Rtn());
    }

    /// <summary>
    /// Records the template's local position before yielding, because every clone is laid out
    /// relative to it. The loop then runs once per frame for the life of the coroutine.
    /// </summary>
    IEnumerator Rtn()
    {
        init_player_pos = initialPlayer.transform.localPosition;
        yield return 1;
        // Captured after one frame and written straight back, so the overlay's local position is
        // unchanged at this point.
        home = transform.localPosition;
        transform.localPosition = home;
        while (true)
        {
            yield return 1;
            DoUpdate();
            // Runs after DoUpdate, so a non-empty substatus overrides the players_holder
            // activation that DoUpdate may have just made.
            if (substatus_text.Equals(string.Empty) == false)
            {
                players_holder.SetActive(false);
            }
            substatus.text = substatus_text;
        }
    }

    void DoUpdate()
    {
        NetGamesClient n = NetGamesClient.inst;

        testMode_holder.SetActive(NetGamesClient.InTestMode());


        

        if (n == null)
        {
            DoUnconnectedUpdate();
        }
        else
        {
            string matchid = NetGamesClient.GET_CURRENT_MATCH_ID();
            // Any one of these conditions falls back to the hidden layout; the full overlay needs
            // a match id, go_to equal to 3 and the UI not hidden.
            if (matchid.Equals(string.Empty) || NetGamesClient.inst.go_to != 3 || HideUIElements.HideTotalUI())
            {
                DoUnconnectedUpdate();
            }
            else
            {

                chat.available = true;

                if (players_holder.activeSelf == false)
                {
                    players_holder.SetActive(true);
                }
                List<string> names = NetGamesClient.GET_NAMES_IN_GAME();

                for (int i = 0; i < names.Count; i++)
                {
                    // Grows the pool lazily. A clone is parented like the template, so its
                    // localPosition uses the same space as init_player_pos.
                    if (players.Count <= i)
                    {
                        NetGameOverlay_PlayerIndicator initialPlayerClone = Instantiate<NetGameOverlay_PlayerIndicator>(initialPlayer).GetComponent<NetGameOverlay_PlayerIndicator>();
                        initialPlayerClone.transform.parent = initialPlayer.transform.parent;
                        players.Add(initialPlayerClone);
                    }
                    // Indicators sit 47 units apart, so player 2 lands at init_player_pos plus
                    // (94, 0, 0).
                    players[i].transform.localPosition = init_player_pos + new Vector3(47 * i, 0f, 0f);
                    string player_name = names[i];
                    // "inmatch" replaces "online" for a player who is both; an offline player gets
                    // an empty state.
                    if (NetGamesClient.IS_ONLINE(i))
                    {
                        players[i].state = "online";
                        if (NetGamesClient.IS_INMATCH(i))
                        {
                            players[i].state = "inmatch";
                        }
                    }
                    else
                    {
                        players[i].state = string.Empty;
                    }

                    players[i].teamIndicator.color = NetGamesClient.ColorFromCID(i, NetGamesClient.GET_TEAM_FROM_CID(i));
                    players[i].received = NetGamesClient.ORDER_RECEIVED(i);

                    
                    

                    players[i].SetName(player_name);
                    // Indexes the icon list with the same i as the names, so the two lists must
                    // line up player for player.
                    players[i].SetFlag(NetGamesClient.GET_ICONS_IN_GAME()[i]);
                }

                if(NetGamesClient.inst.go_to != 3)
                {
                    timeout_turn = -2;
                }

                // When the countdown is visible, the chat is moved up to y = 52 to make room;
                // otherwise it sits at y = 40.
                if( timeout_turn == NetGamesClient.GET_CURRENT_TURN())
                {
                    timeout.gameObject.SetActive(true);
                    Vector3 chat_pos = chat.transform.localPosition;

                    chat_pos.y = 52f;

                    chat.transform.localPosition = chat_pos;

                }
                else
                {
                    timeout.gameObject.SetActive(false);
                    Vector3 chat_pos = chat.transform.localPosition;

                    chat_pos.y = 40f;

                    chat.transform.localPosition = chat_pos;

                }








                // Deactivates pooled indicators beyond the current name count, for example after a
                // player leaves.
                for (int i = 0; i < players.Count; i++)
                {
                    players[i].gameObject.SetActive(i < names.Count);
                }

                string outcome = string.Empty;
                if( NetGamemodeManager.current != null)
                {
                    outcome = NetGamemodeManager.current.outcome_status;
                }

                // Replay takes priority, so outcome and to-do text stay hidden while a replay
                // runs.
                if (NetGamesClient.REPLAYING())
                {
                    status.SetText("REPLAYING...");
                    substatus_text = string.Empty;


                    // A progress bar of up to 50 pipes. For example, a turn timer of 2.5 gives
                    // 0.5, so the loop adds 25 "|" characters.
                    float percentage = manager.inst.GetTurnTimer() / 5.0f;
                    
                    percentage = Mathf.Clamp(percentage, 0f, 1f);

                    for (int i = 0; i < percentage * 50; i++)
                    {
                        substatus_text += "|";
                    }

                }
                else if (outcome.Equals(string.Empty))
                {

                    // A to-do string matching none of these cases leaves the status text as it was
                    // and clears the substatus.
                    string to_do = NetGamesClient.TO_DO();
                    substatus_text = string.Empty;
                    switch (to_do)
                    {
                        case "":
                            status.SetInstantText(string.Empty);
                            break;
                        case "draft":
                            status.SetText("CHOOSE STARTING POSITIONS");
                            break;
                        case "resting":
                            status.SetInstantText("");
                            break;
                        case "orders":
                            status.SetText("PLAN YOUR MOVE");
                            break;
                        case "wait":
                            status.SetText("WAITING FOR OTHER PLAYERS...");
                            break;
                        case "execute":
                            status.SetText("EXECUTE THE TURN");
                            substatus_text = "DISCREPANCIES: " + Discrepancy.log.Count;
                            break;
                        case "start":
                            status.SetText("START THE GAME");
                            substatus_text = "Hit START to sync with opponent and begin the match.";
                            break;
                        case "compile":
                            status.SetText("EXECUTE THE TURN");
                            substatus_text = string.Empty;
                            break;
                    }
                }
                else
                {
                    // Any outcome other than "victory" or "eliminated" leaves the status text
                    // unchanged.
                    substatus_text = string.Empty;
       
                    switch (outcome)
                    {
                        case "victory":
                            status.SetText("VICTORY!");
                            break;
                        case "eliminated":
                            status.SetText("YOU HAVE BEEN ELIMINATED");
                            break;
                    }
                }



            }
        }
    }
    /// <summary>
    /// Sets substatus_text to a single space, not empty, so the coroutine's non-empty check also
    /// keeps players_holder hidden.
    /// </summary>
    void DoUnconnectedUpdate()
    {

        chat.available = false;
        status.SetInstantText(string.Empty);
        substatus_text = " ";
        players_holder.SetActive(false);
        timeout.gameObject.SetActive(false);
        for (int i = 0; i < players.Count; i++)
        {
            players[i].gameObject.SetActive(false);
        }
    }
}
