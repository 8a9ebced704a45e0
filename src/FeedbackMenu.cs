/*
 * Runs an in-game feedback panel seen through its own camera, which slides between a hidden spot
 * 500 units above home and a thanks page 500 units to the right. The static active flag drives it:
 * Update copies it onto every control, slides camera and shadow toward their targets, and handles
 * back, tab, send and contact buttons only while open. A send forwards the texts to Analytics and
 * locks the fields for five seconds behind a sliding thank-you note.
 */
using UnityEngine;

public class FeedbackMenu : MonoBehaviour
{
    public Camera cam;

    /// <summary>
    /// Static, so the panel can be opened or closed without a reference to this component.
    /// </summary>
    public static bool active = false;

    public menuButton emailBtn;
    public menuButton twitterBtn;
    public menuButton sendBtn;

    public menuTextField nameField;
    public menuTextField textField;
    public menuButton backBtn;
    public GameObject thankYou;

    public SpriteRenderer shadow;
    float shadowAlpha;

    Vector3 camHome;
    Vector3 camHide;
    Vector3 camThanksPosition;

    /// <summary>
    /// Seconds until another send is allowed; set to 5 on each send and counted down every open
    /// frame.
    /// </summary>
    float lockOut = 0;

    Vector3 thanksHome;

    public menuButton thanksButton;
    public menuButton thanksBackButton;
    bool onThanks;

    bool addingText;
    float _t;

    void Awake()
    {
        camHome = cam.transform.localPosition;
        camThanksPosition = camHome + new Vector3(500, 0, 0);
        camHide = camHome + new Vector3(0, 500, 0);
        cam.transform.localPosition = camHide;

        thanksHome = thankYou.transform.localPosition;
        // The shadow's authored alpha is saved as the fade-in target before the shadow is made
        // invisible.
        shadowAlpha = shadow.color.a;
        cam.enabled = true;
        tools.SetAlpha(shadow, 0f);

        active = false;
    }

    void Update()
    {
        // Every control follows the flag each frame, so flipping active is enough to enable or
        // disable them all.
        shadow.GetComponent<menuButton>().active = active;
        shadow.GetComponent<menuButton>().blocker = active;
        emailBtn.active = active;
        twitterBtn.active = active;
        nameField.active = active;
        backBtn.active = active;
        textField.active = active;
        sendBtn.active = active;

        if(!active)
        {
            onThanks = false;
        }

        if(active)
        {
            Vector3 tarPos = camHome;
            if (onThanks)
                tarPos = camThanksPosition;

            // A factor of deltaTime times 12 closes about a fifth of the gap per frame at 60 fps,
            // giving an easing slide.
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, tarPos, Time.deltaTime * 12f);

            if(thanksBackButton.ClickOff())
            {
                onThanks = false;
            }

            if(thanksButton.ClickOff())
            {
                onThanks = true;
            }

            // The Menu input closes here only while the title menu shows; in game it falls through
            // to the check further down, which reopens systemMenu without the sound.
            if (backBtn.ClickOff() || (FInput.GetButtonDown("Menu", false) && TitleMenu.Active()))
            {
                active = false;
                soundPlayer.PlayFromResources("sounds/equipKey", 1f, 1f);
                if(!TitleMenu.Active())
                    systemMenu.active = true;
                return;
            }

            tools.MoveAlphaTo(shadow, shadowAlpha, Time.deltaTime * 3);
        }
        else
        {
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, camHide, Time.deltaTime * 12f);
            tools.MoveAlphaTo(shadow, 0f, Time.deltaTime * 3f);
            // Returning here skips all input handling while the panel is closed.
            return;
        }

        if(FInput.GetButtonDown("Menu", false) || backBtn.ClickOff())
        {
            if(addingText && !backBtn.ClickOff())
            {

            }
            else
            {
                active = false;
                systemMenu.active = true;
                return;
            }
        }

        if(nameField.IsFocused() && FInput.GetButtonDown("Tab", false))
        {
            nameField.Focus(false);
            textField.Focus(true);
        }

        // Send shows only when the name has more than 2 characters, the message more than 10, and
        // the lock-out has run out.
        if (lockOut <= 0  && nameField.Text().Length > 2 && textField.Text().Length > 10)
        {
            sendBtn.gameObject.SetActive(true);
            
            if(sendBtn.ClickOff())
            {
                DoSend(nameField.Text(), textField.Text());
                lockOut = 5f;
                thankYou.gameObject.SetActive(true);
                // The note starts 12 units left of its home and the lerp further down slides it
                // back.
                thankYou.gameObject.transform.localPosition = thanksHome + new Vector3(-12f, 0f, 0f);

                nameField.Reset();
                nameField.active = false;

                textField.Reset();
                textField.active = false;

                textField.GetComponent<menuButton>().ResetState();
                nameField.GetComponent<menuButton>().ResetState();

                soundPlayer.PlayFromResources("sounds/commence01", 1f, 1f);
            }
        }
        else
        {
            sendBtn.gameObject.SetActive(false);
        }

        thankYou.gameObject.SetActive(lockOut > 0);
        // The counter keeps going below zero after expiry; the tests against zero tolerate that.
        lockOut -= Time.deltaTime;

        if (lockOut > 0)
        {
            nameField.active = false;
            textField.active = false;
        }
        else
        {
            nameField.active = true;
            textField.active = true;
        }

        thankYou.transform.localPosition = Vector3.Lerp(thankYou.transform.localPosition, thanksHome, Time.deltaTime * 12f);

        if (emailBtn.ClickOff())
        {
            Application.OpenURL("mailto:contact@studio.example");
        }
        else if (twitterBtn.ClickOff())
        {
            Application.OpenURL("www.twitter.com/examplestudio");
        }
    }

    void LateUpdate()
    {
        // The camera keeps rendering while open or while still more than 5 units from the hidden
        // spot, so the closing slide stays visible.
        cam.enabled = active || Vector3.Distance(cam.transform.localPosition, camHide) > 5f;
    }

    void DoSend(string name, string text)
    {
        Debug.Log("Attempting send.");
        // Game info is appended to the message in square brackets.
        Analytics.DoSendFeedback(name, text + " [" + fgm.InfoToAppendInFeedback() + "]");
    }
}
