/*
 * Static helpers that turn script text into values. Action lines are split into command and
 * argument, and vectors, floats, integers and booleans are parsed, with floats read in the
 * invariant culture so a dot is always the decimal separator.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class parseHelper
{

    /// <summary>
    /// A line must start with '/'; one '-' after it sets pref to 1 and two set it to 2. For
    /// '/--give:sword' the result is cmd 'give', arg 'sword', pref 2.
    /// </summary>
    public static bool ParseAction(string line, out string cmd, out string arg, out int pref)
    {
        cmd = string.Empty;
        arg = string.Empty;
        pref = 0;

        if (line == null || line.Length == 0 || line[0] != '/')
        {
            return false;
        }

        // Start looking after the '/'
        int start = 1;
        if(line.Length > 1 && line[1] == '-')
        {
            start = 2;
            pref = 1;
            if(line.Length > 2 && line[2] == '-')
            {
                start = 3;
                pref = 2;
            }

        }
    
        // Look for the first colon (same as IndexOf(':') )
        int colon = line.IndexOf(':');
        // Without a colon the call succeeds even when the command is empty, as for '/' or '/-'.
        if (colon == -1)
        {
            // Assume no argument - we don't want a trailing colon that's annoying
            arg = string.Empty;
            // let cmd go to the end
            cmd = line.Substring(start);
            return true;
        }

        // split the command and argument at the colon
        cmd = line.Substring(start, colon - start);
        
        // Everything after the first colon is the argument, so '/set:a:b' gives arg 'a:b'; an
        // empty command or argument, as in '/say:', makes the parse fail.
        arg = line.Substring(colon + 1);

        // If that wasn't there, do nothing - we can't split a command
        if ((cmd == null) || (arg == null) || (cmd.Length < 1) || (arg.Length < 1))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Expects '(x,y)' with invariant-culture numbers, so '(1.5,-2)' gives (1.5, -2); input not
    /// starting with '(' yields zero.
    /// </summary>
    public static Vector2 parseVector2(string s)
    {
        if(s[0] != '(')
        {
            return Vector2.zero;
        }

        int comma = s.IndexOf(',');
        int close = s.IndexOf(')');
        string first = s.Substring(1, comma - 1);
        string second = s.Substring(comma + 1, close - (comma + 1));

        return new Vector2(System.Convert.ToSingle(first, System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(second, System.Globalization.CultureInfo.InvariantCulture));
    }

    public static float ParseFloat(string s)
    {
        return System.Convert.ToSingle(s, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns -1 for null, empty or unparsable text, so a literal '-1' cannot be told apart from a
    /// failure.
    /// </summary>
    public static int ParseInt(string s)
    {
        if (s == null || s.Equals(string.Empty))
        {
            return -1;
        }
        int ret;

        bool success = int.TryParse(s, out ret);

        if (!success)
        {
            return -1;
        }

        return ret;
    }

    /// <summary>
    /// Matching is case-insensitive, and anything outside both lists, such as 'maybe', gives false.
    /// </summary>
    public static bool ParseBool(string s)
    {
        switch(s.ToLower())
        {
            case "true":
            case "yes":
            case "on":
                {
                    return true;
                }
            case "false":
            case "no":
            case "off":
                {
                    return false;
                }
        }

        return false;
    }
}
