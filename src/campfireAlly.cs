/*
 * Represents one party member at the campfire. Awake hides the object when the save's caravan has
 * no member for its character; otherwise it points its manRef at that character. Start adds active
 * allies to campConvoMenu.allies. Update turns the flags set by the menu into visuals. A disabled
 * ally shows only its exit button; otherwise the talk button is shown, white and animated when
 * active, faded and still when not.
 */
using UnityEngine;

public class campfireAlly : MonoBehaviour
{
    [System.Serializable]
    public class conversation
    {
        public string key;
        [TextArea(3, 10)]
        public string cutsceneActions;
    }

    public flamChar character;
    partyMember currentPartyMember;
    manRef myRef;
    public button talkButton;
    public button exitButton;
    SpriteRenderer buttonSR;
    displaceAnim buttonAnim;

    public bool activeButton;
    public bool disableButton;


    private void Awake()
    {
        buttonAnim = talkButton.GetComponent<displaceAnim>();
        buttonSR = talkButton.GetComponent<SpriteRenderer>();

        currentPartyMember = fgm.CurrentSave().saveCaravan.CallPartyMember(character);
        if (currentPartyMember == null)
            gameObject.SetActive(false);
        else
        {
            myRef = GetComponent<manRef>();
            myRef.overrideCharacter = character;
        }
    }


    private void Start()
    {
        if(gameObject.activeSelf)
            campConvoMenu.allies.Add(this);
    }

    /// <summary>
    /// Half-transparent white for talk buttons with nothing new to offer.
    /// </summary>
    Color faded = new Color(1, 1, 1, 0.5f);

    // Update is called once per frame
    void Update()
    {
        if (disableButton)
        {
            talkButton.gameObject.SetActive(false);
            exitButton.gameObject.SetActive(true);
        }
        else
        {
            talkButton.gameObject.SetActive(true);
            exitButton.gameObject.SetActive(false);
            if (activeButton)
            {
                buttonSR.color = Color.white;
                buttonAnim.enabled = true;
            }
            else
            {
                buttonSR.color = faded;
                buttonAnim.enabled = false;
            }
        }
    }
}
