/*
 * Records, for each turn, the path points each unit had reached when it stopped, and writes them
 * to a JSON file. ShowcaseMoveLogger holds one static ShowcaseMissionLog, so Initialize must run
 * first; until then UnitStopReport returns early. Each report finds or creates the ShowcaseTurnLog
 * for manager.TurnNumber(false) and appends a LogUnitOrder with the unit's name, team and
 * positions. ToJSON and FromJSON mirror each other at all three levels, and each Vector2 is kept
 * as JsonUtility text inside a JSONObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ShowcaseMissionLog
{
    public string savename;
    public string mapname;
    public List<ShowcaseTurnLog> turns;

    public ShowcaseMissionLog(string _savename, string _mapname)
    {
        turns = new List<ShowcaseTurnLog>();
        savename = _savename;
        mapname = _mapname;
    }

    /// <summary>
    /// Linear search by turn number that returns the first match. A missing turn is appended, so a
    /// turn created here is found again on later reports instead of being duplicated.
    /// </summary>
    public ShowcaseTurnLog CurrentTurnLog()
    {
        int tn = manager.TurnNumber(false);
        // The field is public and could have been set to null from outside, so it is rebuilt here
        // before it is searched.
        if (turns == null)
            turns = new List<ShowcaseTurnLog>();
        for (int i = 0; i < turns.Count; i++)
        {
            if (turns[i].turn == tn)
                return turns[i];
        }
        ShowcaseTurnLog newTurn = new ShowcaseTurnLog(tn);
        turns.Add(newTurn);
        return newTurn;
    }

    public JSONObject ToJSON()
    {
        JSONObject jso = new JSONObject();
        jso.AddField("savename", savename);
        jso.AddField("mapname", mapname);
        List<JSONObject> turnJSOs = new List<JSONObject>();
        for (int i = 0; i < turns.Count; i++)
            turnJSOs.Add(turns[i].ToJSON());
        jso.SetField("turns", new JSONObject(turnJSOs.ToArray()));
        return jso;
    }

    public static ShowcaseMissionLog FromJSON(JSONObject jso)
    {
        ShowcaseMissionLog newLog = new ShowcaseMissionLog(NetIO.JSOString(jso.GetField("savename")), NetIO.JSOString(jso.GetField("mapname")));
        JSONObject jt = jso.GetField("turns");
        for (int i = 0; i < jt.list.Count; i++)
        {
            JSONObject j = jt.list[i];
            // Turns are added back in the order they appear in the file, without merging
            // duplicates.
            newLog.turns.Add(ShowcaseTurnLog.FromJSON(j));
        }
        return newLog;
    }
}
public class ShowcaseTurnLog
{
    public int turn;
    public List<LogUnitOrder> orders;

    public ShowcaseTurnLog(int _turn)
    {
        turn = _turn;
        orders = new List<LogUnitOrder>();
    }

    public JSONObject ToJSON()
    {
        JSONObject jso = new JSONObject();
        jso.SetField("turn", turn);
        List<JSONObject> jolist = new List<JSONObject>();
        for(int i = 0; i < orders.Count; i++)
        {
            jolist.Add(orders[i].ToJSON());
        }
        jso.SetField("orders", new JSONObject(jolist.ToArray()));
        return jso;
    }

    public static ShowcaseTurnLog FromJSON(JSONObject jso)
    {
        // Passes -1 as the fallback value for the turn number.
        ShowcaseTurnLog stl = new ShowcaseTurnLog(NetIO.JSOInt(jso.GetField("turn"), -1));
        JSONObject jt = jso.GetField("orders");
        for (int i = 0; i < jt.list.Count; i++)
        {
            stl.orders.Add(new LogUnitOrder(jt.list[i]));
        }
        return stl;
    }


    public class LogUnitOrder
    {
        public string unit_name;
        public int team;
        public List<Vector2> orders;

        public LogUnitOrder(string _unit_name, int _team, List<Vector2> _orders)
        {
            unit_name = _unit_name;
            orders = _orders;
            team = _team;
        }

        public LogUnitOrder(JSONObject jso)
        {
            unit_name = NetIO.JSOString(jso.GetField("unit_name"));
            team = NetIO.JSOInt(jso.GetField("team"), -1);
            orders = new List<Vector2>();
            JSONObject jt = jso.GetField("orders");
            for (int i = 0; i < jt.list.Count; i++)
            {
                // Each point was stored as JsonUtility object text, so it goes back through
                // ToString before JsonUtility parses it.
                Vector2 ord = JsonUtility.FromJson<Vector2>(jt.list[i].ToString());
                orders.Add(ord);
            }
        }

        public JSONObject ToJSON()
        {
            JSONObject jso = new JSONObject();
            jso.SetField("unit_name", unit_name);
            jso.SetField("team", team);
            List<JSONObject> jolist = new List<JSONObject>();
            for (int i = 0; i < orders.Count; i++)
            {
                // A point such as (1,2) becomes JsonUtility text like {"x":1.0,"y":2.0}, wrapped
                // in a JSONObject.
                jolist.Add(new JSONObject(JsonUtility.ToJson(orders[i])));
            }
            jso.SetField("orders", new JSONObject(jolist.ToArray()));
            return jso;
        }
    }
}

public class ShowcaseMoveLogger
{
    public static ShowcaseMissionLog current;

    public static void Initialize(string savename, string mapname)
    {
        current = new ShowcaseMissionLog(savename, mapname);
    }

    public static void UnitStopReport(unit u)
    {
        // Any exception ends in a warning, so a failed report never interrupts the caller's unit
        // logic.
        try
        {
            if (current == null)
                return;
            if (u == null)
                return;

            // Copies queue positions from index 0 to currentPoint inclusive and stops past
            // queuePoints. For example, with currentPoint 4 and queuePoints 2, the loop adds
            // indices 0, 1 and 2, then breaks at i=3.
            int turnStartIndex = u.currentPoint;
            List<Vector2> moves = new List<Vector2>();
            if (u.queue == null)
                return;
            for (int i = 0; i <= turnStartIndex; i++)
            {
                if (i > u.queuePoints)
                    break;
                moves.Add(u.queue[i].position);
            }


            ShowcaseTurnLog stl = current.CurrentTurnLog();
            stl.orders.Add(new ShowcaseTurnLog.LogUnitOrder(u.repMan.name, u.team, moves));
        }
        catch (Exception)
        {
            Debug.LogWarning("Reporting to the Showcase Log did not work.");
        }
    }

    public static void CloseUpAndSave()
    {
        try
        {
            string jsoString = current.ToJSON().ToString();

            // The name is built from savename and mapname, so saving again for the same pair
            // overwrites the earlier file, because StreamWriter opened on a path replaces its
            // contents.
            string filename = current.savename + "_" + current.mapname + ".flog";
            StreamWriter writer;
            string dirpath = Application.persistentDataPath + "/ShowcaseLogs";
            if (!File.Exists(dirpath))
                Directory.CreateDirectory(dirpath);
            writer = new StreamWriter(Path.Combine(dirpath, filename));
            writer.Write(jsoString);
            writer.Close();
        }
        catch (Exception)
        {
            Debug.LogWarning("Saving to ShowcaseLogs did not work.");
        }
    }
}
