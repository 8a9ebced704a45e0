using UnityEngine;

public class ButtonSet_PageNumber : MonoBehaviour
{
    TextMesh tm;
    ButtonSet buttons;
    public string pre = "Page ";
    // Use this for initialization
    void Awake()
    {
        // Needs a TextMesh on this object and a ButtonSet on its parent.
        tm = GetComponent<TextMesh>();
        buttons = transform.parent.GetComponent<ButtonSet>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilt every frame, for example "Page 2/5".
        tm.text = pre + buttons.CurrentPage() + "/" + buttons.NumPages();
    }
}
