/*
 * Swaps the load button for its unavailable notice, depending on whether saves exist, and points
 * TitleMenu's current at panel 3, 4 or 6 when a button is clicked.
 */
using UnityEngine;

public class TitleMenu_CampaignMenu : MonoBehaviour
{
    public menuButton newGameButton;
    public menuButton loadGameButton;

    public GameObject loadGameUnavailable;

    public menuButton devButton;

	// Update is called once per frame
	void Update ()
    {
        loadGameUnavailable.SetActive(!TitleMenu_LoadGameMenu.SavesAvailable());
        loadGameButton.gameObject.SetActive(TitleMenu_LoadGameMenu.SavesAvailable());

        if (newGameButton.ClickOff())
        {
            TitleMenu.inst.current = 3;
        }else
        if (loadGameButton.ClickOff())
        {
            TitleMenu.inst.current = 4;
        }

        if (devButton.ClickOff())
        {
            TitleMenu.inst.current = 6;
        }
	}
}
