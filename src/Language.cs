/*
 * Supplies random battle callouts by picking one entry uniformly from a phrase array.
 */
using UnityEngine;

public class Language : MonoBehaviour
{
    public static string SpottedPhrase()
    {
        string[] phrases;
        phrases = new string[] { "Combatant!", "I see something!", "Engaging!", "Contact!", "Stop there!", "Retaliating!"};
        return RandomPhrase(phrases);
    }

    public static string RandomPhrase(string[] phrases)
    {
        // Random.Range with int arguments excludes the upper bound, so every index from 0 to
        // Length-1 can be picked.
        return phrases[Random.Range(0, phrases.Length)];
    }
}
