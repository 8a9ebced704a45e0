/*
 * Shows an Exit or Go interact button on the avatar while it stands inside this trigger, and
 * starts a level load when the button is clicked or the use input is pressed. The zone registers
 * itself as the static instance. going latches after the first trigger, so the load is requested
 * once and the button stays hidden afterwards.
 */
using UnityEngine;

public class exitZone : MonoBehaviour
{
    Collider2D trigger;
    public SpriteRenderer button;
    Sprite[] frames;
    InteractButton btn;

    public static exitZone inst;

    public bool goButton = false;
    bool clicked;
    float a;
    public string overrideScene = string.Empty;
    public bool castle = true;

    bool going = false;

    // Use this for initialization
    void Start()
    {
        inst = this;
        trigger = GetComponent<Collider2D>();
        frames = Resources.LoadAll<Sprite>("exitButton");

        if (goButton)
        {
            frames = Resources.LoadAll<Sprite>("goButton");
        }

        btn = tools.CreateFromResources("InteractButton").GetComponent<InteractButton>();
        btn.active = false;
    }

    // Update is called once per frame
    void Update()
    {
        bool inZone = false;

        if (trigger.OverlapPoint(peacefulAvatar.inst.TruePos(false)))
        {
            inZone = true;
        }
        else
        {
            inZone = false;
        }

        // The button is held back during menus and cutscenes and whenever the avatar is already
        // highlighting another interact prompt.
        if (CanDisplayButton() && inZone != false && !going && !peacefulAvatar.inst.InteractButtonIsHighlighting())
        {
            btn.transform.position = peacefulAvatar.inst.transform.position;
            btn.parent = peacefulAvatar.inst.gameObject;
            btn.SetText("Exit");
            if (goButton)
                btn.SetText("Go");
            btn.active = true;

            if (btn.Clicked() || FInput.GetButtonDown("PeaceUse", false))
            {
                soundPlayer.PlayFromResources("sounds/goToBattle", 1f, 1f);
                going = true;
                // A scene name of one character or less counts as unset, and the default map scene
                // is loaded instead.
                if(overrideScene.Length > 1)
                    loadingScreen.LoadLevel(-1, overrideScene, 0, castle, false);
                else
                    loadingScreen.LoadLevel(-1, "abbolMap", 0, castle, false);
            }
        }
        else
        {
            btn.active = false;
        }
    }

    bool CanDisplayButton()
    {
        return !systemMenu.active && !fgm.cutscene;
    }

    void LateUpdate()
    {
        // Eases the button sprite's alpha toward a by at most five per second.
        float a1 = tools.FloatMoveTo(button.color.a, a, Time.deltaTime * 5f);
        tools.SetAlpha(button, a1);
    }
}
