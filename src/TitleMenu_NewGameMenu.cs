/*
 * Runs the new-game name screen. Each frame it shows the start and chapter-skip buttons only when
 * the name is non-empty and the load menu lists no save with that name. Starting a game creates a
 * save, writes it under that name and loads it through the load menu. Chapter 1 builds a fresh
 * gameSave, while chapters 2 and 3 load a template save from resources and rename it.
 */
using System;
using UnityEngine;

public class TitleMenu_NewGameMenu : MonoBehaviour
{
	public menuTextField name_entry;
    public GameObject skipHolder;
    public menuButton start, skip2, skip3, startUnavailable;
	
    private static int MAXNAME = 12;

	private int pr = -1;

	void Start()
    {
		
    }
	
    void Update()
    {
		// Focuses the name field once on entering menu 3; pr keeps the last menu seen, so focus is
		// not forced every frame.
		if (TitleMenu.inst != null && TitleMenu.inst.current != pr)
		{
			pr = TitleMenu.inst.current;
			if (pr == 3)
			{
				name_entry.Focus (true);
			}
		}
		
        string a = name_entry.Text();
		
        if (a.Length > 0)
        {
			// A name counts as taken only if it appears among the load menu's listed entries.
			if(TitleMenu_LoadGameMenu.inst.NoSaveByThisName (a))
			{
				start.gameObject.SetActive (true);
            skip2.gameObject.SetActive(true);
            skip3.gameObject.SetActive(true);
            startUnavailable.gameObject.SetActive(false);
            // The skip buttons' holder stays hidden while the ShowcaseMode preference is set.
            skipHolder.gameObject.SetActive(!fgm.GetPref("ShowcaseMode"));
            if (start.ClickOff() ||
                    ((name_entry.IsFocused() && Input.GetKeyDown(KeyCode.Return))))
                {
                    LetsGo(1);
                } else if (skip2.ClickOff())
                {
                    LetsGo(2);
                } else if (skip3.ClickOff())
                {
                    LetsGo(3);
				}
			}
			else
			{
            start.gameObject.SetActive(false);
            skip2.gameObject.SetActive(false);
            skip3.gameObject.SetActive(false);
            skipHolder.gameObject.SetActive(false);
            startUnavailable.gameObject.SetActive(true);
			}
        }
        else
        {
            start.gameObject.SetActive(false);
            skip2.gameObject.SetActive(false);
            skip3.gameObject.SetActive(false);
            skipHolder.gameObject.SetActive(false);
            startUnavailable.gameObject.SetActive(true);
        }

        
    }
	
	private void LetsGo(int ch)
	{
		MakeNewGame(name_entry.Text(), ch);
	}

    public void MakeNewGame(string s, int chapter = 1)
    {
        gameSave gs;
        // Chapter 2 or 3 loads the template at saves/CH2 or saves/CH3, and its name is replaced
        // with the typed one.
        if (chapter > 1)
        {
            string add = string.Empty;
            switch (chapter)
            {
                case 2:
                    add += "CH2";
                    break;
                case 3:
                    add += "CH3";
                    break;
            }
            gs = gameSaveLoader.LoadFromResources("saves/" + add);
            gs.saveName = s;
        }
        else
        {
            gs = new gameSave(true, s);
        }

        // The new save is written to disk before loading, so it will then appear among the stored
        // saves.
        gameSaveLoader.Save(gs, gs.saveName);

        StopAllCoroutines();
        TitleMenu_LoadGameMenu.inst.LoadSave(gs);
    }

	private bool GoodChar(char c)
	{
		return Char.IsLetterOrDigit(c) || c == '\n' || c == ' ' || c == '-' || c == '\b';
	}
}
