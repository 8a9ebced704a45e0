/*
 * Places a masked bar between two local positions to show a fill fraction, optionally snapped
 * through tools.RoundVector. The integer overload derives the fraction from experience over the
 * next-level target and also writes the count to a text mesh and to the hover label of an attached
 * menuMouseOver.
 */
using UnityEngine;

public class ExperienceDisplay : MonoBehaviour
{
    [Header("The masked bar object, where it should be at full/zero")]
    public GameObject barUnderObject;
    public Vector3 barAtZero;
    public Vector3 barAtFull;
    public bool snap;
    public TextMesh text;
    public bool isExperience = true;

    public void Set(float portion)
    {
        float p = portion;

        // Plain linear interpolation with no clamping: p = 0.25 with zero at (0,0,0) and full at
        // (40,0,0) gives (10,0,0), and p above 1 lands past the full position.
        Vector3 pos = barAtZero + (barAtFull - barAtZero) * p;

        if (snap)
            barUnderObject.transform.localPosition = tools.RoundVector((Vector2)pos, pos.z);
        else
            barUnderObject.transform.localPosition = pos;
    }

    public void Set(int exp, int toNextLevel)
    {
        // Both casts avoid integer division; 30 of 120 gives 0.25 rather than 0.
        float p = (float)exp / (float)toNextLevel;

        Vector3 pos = barAtZero + (barAtFull - barAtZero) * p;

        if (snap)
            barUnderObject.transform.localPosition = tools.RoundVector((Vector2)pos, pos.z);
        else
            barUnderObject.transform.localPosition = pos;

        if (text != null)
        {
            text.text = exp.ToString() + "/" + toNextLevel.ToString();
        }

        menuMouseOver m = GetComponent<menuMouseOver>();
        if(m != null && isExperience)
        {
            m.defaultText = "Experience (" + exp.ToString() + "/" + toNextLevel.ToString() + ")";
        }
    }
}
