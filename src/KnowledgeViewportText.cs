using UnityEngine;
using TMPro;

/// <summary>
/// Formats lore text for a TextMeshPro label, turning braced terms into colored links and dropping
/// term blocks the player has not learned.
/// </summary>
public class KnowledgeViewportText : MonoBehaviour
{
    
    public Color linkColor = Color.blue;
    
    void Start()
    {
        Knowledge.Learn("Logan");
        Knowledge.Learn("Abbol (Deity)");
        Knowledge.Learn("Logan Childhood");
    }

    /// <summary>
    /// Markup: {id} or {id/shown} becomes a link with id as the link target and the text after the
    /// slash as the visible label; ##term# ... ##/term# keeps its body only if the term is known.
    /// Null or empty input clears the label.
    /// </summary>
    public void SetText(string text)
    {
        if (text == null || text.Length == 0)
        {
            GetComponent<TextMeshPro>().SetText(string.Empty);
            return;
        }
        char[] array = text.ToCharArray();
        bool flag = false;
        string text2 = string.Empty;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == '{')
            {
                int num = i;
                string text3 = string.Empty;
                string text4 = string.Empty;
                // Once a slash is seen, later characters stop going to the link id, and the
                // visible label restarts from empty.
                bool flag2 = false;
                i++;
                while (i < array.Length)
                {
                    if (array[i] == '/')
                    {
                        flag2 = true;
                        text4 = string.Empty;
                    }
                    else
                    {
                        // An unclosed brace swallows the rest of the string without emitting
                        // anything.
                        if (array[i] == '}')
                        {
                            int num2 = i;
                            string text5 = ColorUtility.ToHtmlStringRGBA(linkColor);
                            string text6 = text2;
                            // For "{Logan/the boy}" this gives a link with target "Logan" and
                            // visible text "the boy" in the link color; with no slash both are
                            // "Logan".
                            text2 = 
                                text6 + "<link=\"" + 
                                text3 + 
                                "\"><#" + 
                                text5 + ">" + 
                                text4 + "</color></link>";
                            break;
                        }
                        if (!flag2)
                        {
                            text3 += array[i];
                        }
                        text4 += array[i];
                    }
                    i++;
                }
            }
            else
            {
                if (array[i] == '#' && array.Length > i + 2 && array[i + 1] == '#')
                {
                    // A closing tag is dropped from output by skipping to its final '#'; the loop
                    // increment then steps past it.
                    if (array[i + 2] == '/') //Closing tag
                    {
                        //Look for the enclosing tag
                        i += 2;
                        while (i < array.Length)
                        {
                            if (array[i] == '#')
                            {
                                break;
                            }
                            i++;
                        }
                    } else
                    {
                        i += 2;
                        string text3 = string.Empty;
                        while (i < array.Length)
                        {
                            if (array[i] == '#') //End of this current tag block, which you keep past compiling only if you know the term in question
                            {
                                // LastIndexOf finds the last matching closing tag, so nested or
                                // repeated blocks of the same term all end at that last one.
                                int nextPos = text.LastIndexOf("##/" + text3 + "#");
                                Debug.Log("Do I know:" + text3);
                                if (Knowledge.KnowCurrent(text3))
                                {
                                    //ok carry on
                                    break;
                                }
                                else
                                {
                                    //Get out of this termblock, cause we don't know it.
                                    i = nextPos + 3 + text3.Length; //Skips the term we're looking for, and the end tag
                                    break;
                                }
                            }
                            text3 += array[i];
                            i++;
                        }
                    }
                } else
                {
                    text2 += array[i];
                }
            }
        }
        // Stat tokens are replaced after link parsing, so they also work inside link labels.
        text2 = tools.InsertStatIcons(text2);
        GetComponent<TextMeshPro>().SetText(text2);
    }
}
