/*
 * Home page of the knowledge viewport: a clicked button named after a category is stored as
 * "Category:<name>" and opened through the viewport on the next frame.
 */
using UnityEngine;

public class KnowledgeMenuHome : MonoBehaviour {

    public menuButton[] buttons;

    private KnowledgeViewport viewport;

    private string goTo = string.Empty;

    void Awake() {
        viewport = transform.parent.GetComponent<KnowledgeViewport>();
    }

    void Update() {
        if (goTo.Length > 1) {
            string use = goTo;
            goTo = string.Empty;
            viewport.OpenTo(use);
            return;
        }
        for (int x = 0; x < buttons.Length; x++) {
            if (buttons[x].ClickOff()) {
                goTo = "Category:" + buttons[x].gameObject.name;
            }
        }
    }
}
