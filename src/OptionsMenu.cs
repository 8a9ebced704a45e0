/*
 * Slides an options camera between its scene position and a spot 500 units above it, following the
 * static active flag, and fades a shadow sprite with it. Closing through the back button, or the
 * Menu button on the title screen, clears the flag. Outside the title screen it also reopens the
 * system menu.
 */
using UnityEngine;
using System.Collections;

public class OptionsMenu : MonoBehaviour
{
    public Camera cam;

    public static bool active;

    Vector3 camHome;
    Vector3 camHide;
    public SpriteRenderer shadow;

    float shadowAlpha;

    public static OptionsMenu inst;

    public menuButton backButton;
    public GameObject debugOptions;

    void Awake()
    {
        if (inst == null) inst = this;
        camHome = cam.transform.localPosition;
        // The hidden position is the home position raised 500 units on local Y. The camera starts
        // there, with the shadow fully transparent.
        camHide = cam.transform.localPosition + new Vector3(0, 500, 0);
        cam.transform.localPosition = camHide;
        shadowAlpha = shadow.color.a;
        cam.enabled = true;
        tools.SetAlpha(shadow, 0);
        StartCoroutine(DebugOptionsRtn());
    }
    IEnumerator DebugOptionsRtn()
    {
        debugOptions.SetActive(false);
        // The debug options stay hidden until the five-step "Win" button combination completes.
        yield return StartCoroutine(tools.ButtonComboRtn("Win", "Win", "Win", "Win", "Win"));
        debugOptions.SetActive(true);
    }

    void Update()
    {
        shadow.GetComponent<menuButton>().active = OptionsMenu.active;
        shadow.GetComponent<menuButton>().blocker = OptionsMenu.active;
        if (shadow.GetComponent<menuMouseOver>() != null) 
            shadow.GetComponent<menuMouseOver>().enabled = OptionsMenu.active;
        if (OptionsMenu.active)
        {
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, camHome, Time.deltaTime * 12);

            if (backButton.ClickOff() || (FInput.GetButtonDown("Menu") && TitleMenu.Active()))
            {
                OptionsMenu.active = false;
                soundPlayer.PlayFromResources("sounds/equipKey", 1, 1);
                if (!TitleMenu.Active())
                {
                    systemMenu.active = true;
                }
            }

            tools.MoveAlphaTo(shadow, shadowAlpha, Time.deltaTime * 3);
        }
        else
        {
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, camHide, Time.deltaTime * 12);
            tools.MoveAlphaTo(shadow, 0, Time.deltaTime * 3);

        }
    }
    void LateUpdate()
    {
        // Keeps the camera rendering while the menu is open, and afterwards until it has slid back
        // to within 5 units of the hidden position.
        cam.enabled = OptionsMenu.active || Vector3.Distance(cam.transform.localPosition, camHide) > 5;

    }
}
