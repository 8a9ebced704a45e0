/*
 * Text label that cycles through parallel option arrays when clicked: left click advances, right
 * click steps back, both wrapping. The label is highlighted while hovered. The getters read
 * textSet, numSet and stringSet at the shared index, so numSet and stringSet need at least as many
 * entries as textSet.
 */
using UnityEngine;

public class button_cycler : MonoBehaviour
{
    public string[] textSet;
    public int[] numSet;
    public string[] stringSet;

    public int index = 0;
    public Color highlightColor;
    public Color regColor;
    TextMesh me;
    // Start is called before the first frame update
    void Start()
    {
        me = GetComponent<TextMesh>();
    }

    public string GetName()
    {
        return textSet[index];
    }

    public int GetCurrentInt()
    {
        return numSet[index];
    }

    public string GetCurrentString()
    {
        return stringSet[index];
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        // Text is set before a click changes the index, so a change appears on the next frame.
        me.text = textSet[index];
        if (GetComponent<Collider2D>().OverlapPoint(mousePosition))
        {
            me.color = highlightColor;
            if (FInput.GetMouseButtonDown(0))
            {
                index++;
                // Wrapping uses textSet's length; with 3 options, left click takes 2 to 0 and
                // right click takes 0 to 2.
                if(index >= textSet.Length)
                {
                    index = 0;
                }
            }
            else if (FInput.GetMouseButtonDown(1))
            {
                index--;
                if (index < 0)
                {
                    index = textSet.Length - 1;
                }
            }
        }
        else
        {
            me.color = regColor;
        }
    }
}
