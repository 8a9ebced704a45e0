/*
 * Shows text as Sigian glyphs unless the current save holds the "translateSigian" fact, in which
 * case Process returns the text unchanged.
 */
using UnityEngine;

public class SigianLanguage : MonoBehaviour {
    public static string Process(string s)
    {
        if (fgm.CurrentSave().HasFact("translateSigian"))
            return s;
        else
            return ToSigian(s);
    }

    public static string ToTranslatedSigian(string s)
    {
        // Doubles each space into "||".
        string repString = s.Replace(" ", "||");
        return repString;
    }

    public static string ToSigian(string s)
    {
        char[] chars = s.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            // Keeps spaces, '.', '!' and '?'; everything else becomes '|', so "Hi there!" becomes
            // "|| |||||!".
            if (chars[i] != ' ' && chars[i] != '.' && chars[i] != '!' && chars[i] != '?')
                chars[i] = '|';
        }
        return new string(chars);
    }
}
