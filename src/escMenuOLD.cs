/*
 * Runs a pause menu: the Menu button opens and closes it, a black backdrop fades in and out, and
 * once it is fully faded in the options become clickable. Hovering a choice lifts and recolors it,
 * and a click runs ActivateButton by the choice's index.
 */
using UnityEngine;


public class escMenuOLD : MonoBehaviour {

    public static escMenuOLD inst;
    public bool doesNothing = false;
    void Awake() {
        inst = this;
        Destroy(gameObject);
    }

    public TextMesh[] choices;
    Vector2[] choiceHomes;
    public Color highlightColor;
    public Color regularColor;
    public Color clickColor;
    public bool active;
    public SpriteRenderer backDrop;

    float a;

    public GameObject allOptions;

    // Use this for initialization
    void Start () {
        active = false;
        backDrop.gameObject.SetActive(true);
        // The backdrop is scaled to 5000 so it covers the whole view.
        backDrop.transform.localScale = new Vector3(5000, 5000, 1);
        choiceHomes = new Vector2[choices.Length];

        // Resting positions are stored so hover offsets can be undone; empty slots are skipped.
        for (int i = 0; i < choices.Length; i++) {
            if (choices[i]!=null) {
                choiceHomes[i] = choices[i].transform.localPosition;
            }
        }


    }
    
    // Update is called once per frame
    void Update () {
        
        if (FInput.GetButtonDown("Menu")) {
            // Toggling is blocked after a win and during cutscenes; it opens when there is no
            // manager, no menu or cutscene is up, or the map is shown, and closing is allowed
            // whenever the menu is open.
            if (winner.inst ==null || !winner.inst.alreadyWon) {

                if (!dialogueScreen.doingCutscene) {
                    if (manager.inst == null || !manager.MenuOrCutscene() || active || manager.map) {

                        active = !active;

                    }
                }
                
                
            }
        }

        if (active) {
            // A cutscene starting while open closes the menu at once.
            if (dialogueScreen.doingCutscene) {
                active = false;
                return;
            }
            // Fade progress rises 8 per second, so the backdrop reaches its 0.6 alpha in about
            // 0.125 seconds; options appear only when it reaches 1.
            a+=Time.deltaTime*8;
            backDrop.color = new Color(0, 0, 0, a * 0.6f);
            if (a >1) {
                a = 1;
                allOptions.SetActive(true);
            }
        } else {
            // Closing runs the same fade backward and hides the options once it reaches 0.
            a -= Time.deltaTime * 8;
            backDrop.color = new Color(0, 0, 0, a * 0.6f);
            if (a < 0) {
                a = 0;
                allOptions.SetActive(false);
            }
        }


        Vector2 mousePosition;
        // Uses the UI camera when one exists, else the main camera, to turn the mouse into world
        // space.
        if (uiCam.UICam() == false) {
            mousePosition = Camera.main.ScreenToWorldPoint((Vector3)FInput.mousePosition);
        } else {
            mousePosition = uiCam.UICam().ScreenToWorldPoint((Vector3)FInput.mousePosition);
        }

        bool hovering = false;
        // Nothing reacts to the mouse until the fade-in finishes.
        if (!allOptions.activeSelf) {
            return;
        }

        if (doesNothing) {
            return;
        }

        for (int i=0; i<choices.Length; i++) {
            if (choices[i] !=null) {
                if (choices[i].GetComponent<Collider2D>().OverlapPoint(mousePosition) && !hovering) {
                    choices[i].color = highlightColor;
                    // The text rises by 1 while the collider offset drops from -3 to -4, so at
                    // unit scale the hit area stays where it was and the hover does not flicker.
                    choices[i].transform.localPosition = choiceHomes[i] + new Vector2(0, 1);
                    choices[i].GetComponentInChildren<matchParentText>().transform.localPosition = new Vector3(0, -2, 1);
                    choices[i].GetComponent<BoxCollider2D>().offset = new Vector2(0, -4);

                    if (FInput.GetMouseButtonDown(0)) {
                        ActivateButton(i);
                    }
                } else {
                    choices[i].color = regularColor;
                    choices[i].transform.localPosition = choiceHomes[i];
                    choices[i].GetComponentInChildren<matchParentText>().transform.localPosition = new Vector3(0, -1, 1);
                    choices[i].GetComponent<BoxCollider2D>().offset = new Vector2(0, -3);
                }
            }
            

        }



    }

    /// <summary>
    /// Choice indices: 0 closes the menu, 1 reloads the current level, 2 loads "newTitle", 3 quits,
    /// 4 loads "abbolMap".
    /// </summary>
    void ActivateButton(int i) {
        switch (i) {
            case 0:
                active = false;
                break;
            case 1:
                loadingScreen.LoadLevel(Application.loadedLevel,"",0,true);
                break;
            case 2:
                loadingScreen.LoadLevel(-1, "newTitle", 0, true);
                break;
            case 3:
                Application.Quit();
                break;
            case 4:
                loadingScreen.LoadLevel(-1, "abbolMap", 0, true);
                break;
        }

    }

}
