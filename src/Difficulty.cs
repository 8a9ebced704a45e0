/*
 * Defines the difficulty levels and maps each one to the description shown to the player. It also
 * answers whether the current save's difficulty grants a last chance.
 */
using UnityEngine;

public class Difficulty : MonoBehaviour
{
    /// <summary>
    /// Mild is -1, so Standard is 0 and is the enum's default value; Tough, Cruel and Savage follow
    /// as 1 to 3.
    /// </summary>
    public enum Type { Mild = -1, Standard, Tough, Cruel, Savage }

    public static string GetDescription(Type t)
    {
        switch(t)
        {
            case Type.Mild:
                return "Standard enemy difficulty.\nYour units will receive a 'last chance' instead of dying immediately.";
            case Type.Standard:
                return "Standard enemy difficulty.";
            case Type.Tough:
                return "Some levels feature more difficulty enemy types/layouts.\nBleed occurs more quickly.";
            case Type.Cruel:
                return "Tough-style enemy behavior/layouts/bleed. \nDead allies are unavailable for the next mission.";
            case Type.Savage:
                return "Tough-style enemy behavior/layouts/bleed.\nDead allies are unavailable for the remainder of the game.";
        }

        // Reached only for a value outside the named members, such as an integer cast to Type.
        return string.Empty;
    }

    public static bool LastChanceAvailable()
    {
        // Only Mild grants a last chance; every other level returns false.
        return fgm.CurrentSave().difficulty == Type.Mild;
    }
}
