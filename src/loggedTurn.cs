/*
 * Holds plain data records for a turn log: a LoggedTurn keeps an ordered list of events, each a
 * subclass of the empty LoggedActionEvent base, for ability casts, item casts and damage outcomes.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoggedTurn
{
    public List<LoggedActionEvent> events = new List<LoggedActionEvent>();
}


public class LoggedActionEvent
{
}




public class LAE_Cast_Ability : LoggedActionEvent
{
    public unit subject;
    public string ability_name;
}

public class LAE_Cast_Item: LoggedActionEvent
{
    public unit subject;
    public string item_name;
}


public class LAE_Damage : LoggedActionEvent
{
    public unit attacker;
    public unit defender;
    public string ability_name;

    /// <summary>
    /// Typed as object, so any kind of interception record can be stored.
    /// </summary>
    public List<object> interceptions;

    public int final_damage;

    public unit.DamageReturn final_verdict;
}
