/*
 * Loads the title scene when the menu button is clicked, otherwise quits when the quit button is
 * clicked.
 */
using UnityEngine;

public class escapeOptions : MonoBehaviour {

    public highlightButton menu;
    public highlightButton quit;
  
    // Update is called once per frame
    void Update () {
        if (menu.Click()) {
            loadingScreen.LoadLevel(-1, "newTitle", 0, true);
        } else if (quit.Click()) {

            Application.Quit();
        }
        
    }
}
