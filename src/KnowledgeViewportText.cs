/*
 * Turns marked-up text into TextMeshPro rich text and shows it on this object's TextMeshPro. A
 * `{id/label}` span becomes a link in linkColor. A `##term#...##/term#` block keeps its inner text
 * only when Knowledge.KnowCurrent(term) is true; otherwise the whole block is dropped. The result
 * then passes through tools.InsertStatIcons before display. Start teaches three entries so that
 * blocks for those terms show.
 */
using UnityEngine;
using TMPro;

public class KnowledgeViewportText : MonoBehaviour
{
    
    public Color linkColor = Color.blue;
    
    void Start()
    {
        Knowledge.Learn("Logan");
        Knowledge.Learn("Abbol (Deity)");
        Knowledge.Learn("Logan Childhood");
    }

    public void SetText(string text)
    {
        // Null or empty input clears the displayed text rather than leaving the previous text in
        // place.
        if (text == null || text.Length == 0)
        {
            GetComponent<TextMeshPro>().SetText(string.Empty);
            return;
        }
        char[] chars = text.ToCharArray();
        string result = string.Empty;
        for (int i = 0; i < chars.Length; i++)
        {
            // Link span: every character before the first slash goes into linkId, and label
            // restarts at each slash. For example "{Logan/the boy}" gives id "Logan" and label
            // "the boy", while "{Logan}" uses "Logan" for both. A span with no closing brace adds
            // nothing to the result.
            if (chars[i] == '{')
            {
                string linkId = string.Empty;
                string label = string.Empty;
                bool pastSlash = false;
                i++;
                while (i < chars.Length)
                {
                    if (chars[i] == '/')
                    {
                        pastSlash = true;
                        label = string.Empty;
                    }
                    else
                    {
                        if (chars[i] == '}')
                        {
                            string colorHex = ColorUtility.ToHtmlStringRGBA(linkColor);
                            result = 
                                result + "<link=\"" + 
                                linkId + 
                                "\"><#" + 
                                colorHex + ">" + 
                                label + "</color></link>";
                            break;
                        }
                        if (!pastSlash)
                        {
                            linkId += chars[i];
                        }
                        label += chars[i];
                    }
                    i++;
                }
            }
            else
            {
                // A "##" needs at least one more character after it to count as a tag; otherwise
                // the '#' is copied as plain text.
                if (chars[i] == '#' && chars.Length > i + 2 && chars[i + 1] == '#')
                {
                    // A closing tag is consumed up to its final '#'. The outer loop's i++ then
                    // steps past it, so the tag never reaches the output.
                    if (chars[i + 2] == '/') //Closing tag
                    {
                        //Look for the enclosing tag
                        i += 2;
                        while (i < chars.Length)
                        {
                            if (chars[i] == '#')
                            {
                                break;
                            }
                            i++;
                        }
                    } else
                    {
                        i += 2;
                        string term = string.Empty;
                        while (i < chars.Length)
                        {
                            if (chars[i] == '#') //End of this current tag block, which you keep past compiling only if you know the term in question
                            {
                                // LastIndexOf means the last "##/term#" in the whole text ends the
                                // block, even when the same term has more than one block.
                                int nextPos = text.LastIndexOf("##/" + term + "#");
                                Debug.Log("Do I know:" + term);
                                // For a known term, i stays on the tag's final '#', so the inner
                                // text that follows is copied as normal output.
                                if (Knowledge.KnowCurrent(term))
                                {
                                    //ok carry on
                                    break;
                                }
                                else
                                {
                                    //Get out of this termblock, cause we don't know it.
                                    i = nextPos + 3 + term.Length; //Skips the term we're looking for, and the end tag
                                    // nextPos + 3 + term.Length lands on the closing tag's final
                                    // '#'. For "##/Logan#" at index 40, that is 40 + 3 + 5 = 48,
                                    // and the outer i++ resumes just after the tag.
                                    break;
                                }
                            }
                            term += chars[i];
                            i++;
                        }
                    }
                } else
                {
                    result += chars[i];
                }
            }
        }
        result = tools.InsertStatIcons(result);
        GetComponent<TextMeshPro>().SetText(result);
    }
}
