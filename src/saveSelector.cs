/*
 * Runs a menu with a cursor over three save slots and a delete button. While enabled, the Up and
 * Down keys and mouse hover set sel, and Update eases the cursor to the selected item and records
 * that slot's save. Clicking a slot calls Press, which either disables the menu and flashes the
 * slot, or, with delete mode toggled on by the delete button, deletes that slot's file and reloads
 * all three slots. After a press, the countdown runs out in LateUpdate and LoadCurrent either
 * loads the game or, for an empty slot, calls titleScreen.Next.
 */
using UnityEngine;

public class saveSelector : MonoBehaviour
{
    Transform cursor;
    public saveLoader sl0, sl1, sl2;
    /// <summary>
    /// Save of the selected slot, refreshed by Update. It is null for the delete button or an empty
    /// slot, which sends LoadCurrent to titleScreen.Next instead of loading.
    /// </summary>
    save s;

    public GameObject del;

    /// <summary>
    /// Values 0 to 2 pick sl0, sl1 and sl2, and 3 picks the delete button; the keys and the mouse
    /// keep it in that range.
    /// </summary>
    public int sel;

    Vector3 prevMousePos;

    /// <summary>
    /// Awake sets it to false, so input is ignored until it is set from outside this class; Press
    /// clears it again.
    /// </summary>
    public bool enabled;

    bool toCharMaker = false;
    
    public Color deleteColor;
    public Color regular;

    /// <summary>
    /// The value 0.6 means idle. Press sets it to 0.5 to start a countdown, and LateUpdate lowers
    /// it only while it lies between 0 and 0.6; once it drops below 0 it is pinned to 0, so
    /// LoadCurrent runs once.
    /// </summary>
    float timer = 0.6f;

    /// <summary>
    /// Delete mode, toggled by clicking the delete button; while it is on, Press deletes instead of
    /// loading.
    /// </summary>
    bool delete = false;
    bool delOver = false;

    void Awake()
    {
        delete = false;
        cursor = transform.Find("cursor");
        enabled = false;
    }

    void Start()
    {
        s = sl0.currentSave;
    }

    void DoUpdate()
    {
        // Down moves toward the delete button at 3 and Up toward slot 0, and both stop at the
        // ends.
        if (FInput.GetButtonDown("Down") && sel < 3)
        {
            sel++;
        }
        if (FInput.GetButtonDown("Up") && sel > 0)
        {
            sel--;
        }
    }

    void Update()
    {
        if (enabled)
        {
            DoUpdate();
        }

        // Used as the lerp fraction, so each frame the cursor covers 20 * unit.dt() of its
        // remaining distance.
        float dt = unit.dt() * 20f;
        Vector3 targ = Vector3.zero;

        switch (sel)
        {
            case 0:
                targ = sl0.transform.localPosition;
                s = sl0.currentSave;
                break;
            case 1:
                targ = sl1.transform.localPosition;
                s = sl1.currentSave; break;
            case 2:
                targ = sl2.transform.localPosition;
                s = sl2.currentSave;
                break;
            case 3:
                targ = del.transform.localPosition;
                s = null;
                break;

        }

        if (sel < 4)
        {
            // The cursor aims at the selected item's position shifted down by 1 unit.
            cursor.localPosition = Vector2.Lerp(cursor.localPosition, targ + new Vector3(0f, -1.0f), dt);
        }
    }

    void LateUpdate()
    {
        cursor.localPosition = new Vector3(cursor.localPosition.x, cursor.localPosition.y, 0);
        if (enabled)
        {
            DoLateUpdate();
        }
        else
        {
            // While disabled, the countdown started by Press runs; from 0.5 it takes 0.5 s of
            // unit.dt() before LoadCurrent fires.
            if(timer > 0f && timer < 0.6f)
            {
                timer -= unit.dt();
            }

            if(timer < 0f)
            {
                timer = 0f;
                LoadCurrent();
            }
        }

        
    }

    void DoLateUpdate()
    {
        Vector2 mp = Camera.main.ScreenToWorldPoint(FInput.mousePosition);


        // Mouse selection is re-evaluated only when the pointer moves or clicks, so a keyboard
        // choice is not overwritten by a resting mouse.
        if (prevMousePos != FInput.mousePosition || FInput.GetMouseButtonDown(0))
        {
            if (sl0.GetComponent<Collider2D>().OverlapPoint(mp))
            {
                sel = 0;
            }
            else if (sl1.GetComponent<Collider2D>().OverlapPoint(mp))
            {
                sel = 1;
            }
            else if (sl2.GetComponent<Collider2D>().OverlapPoint(mp))
            {
                sel = 2;
            }
            else if (del.GetComponent<Collider2D>().OverlapPoint(mp))
            {
                sel = 3;
            }
            prevMousePos = FInput.mousePosition;
        }

        // A click acts only if the mouse is over the selected item; the delete button toggles
        // delete mode instead of calling Press.
        if (FInput.GetMouseButtonDown(0))
        {
            switch (sel)
            {
                case 0:
                    if (sl0.GetComponent<Collider2D>().OverlapPoint(mp))
                    {
                        Press();
                    }
                    break;
                case 1:
                    if (sl1.GetComponent<Collider2D>().OverlapPoint(mp))
                    {
                        Press();
                    }
                    break;
                case 2:
                    if (sl2.GetComponent<Collider2D>().OverlapPoint(mp))
                    {
                        Press();
                    }
                    break;
                case 3:
                    if(del.GetComponent<Collider2D>().OverlapPoint(mp))
                    {
                        delete = !delete;
                    }
                    break;
            }
        }

        // Each occupied slot shows its hero's name in capitals, rewritten every frame so that the
        // DELETE? prompt below can replace it for the selected slot.
        if(sl0.currentSave != null)
        {
            sl0.GetComponent<TextMesh>().text = sl0.currentSave.hero.name.ToUpper();
        }

        if (sl1.currentSave != null)
        {
            sl1.GetComponent<TextMesh>().text = sl1.currentSave.hero.name.ToUpper();
        }

        if (sl2.currentSave != null)
        {
            sl2.GetComponent<TextMesh>().text = sl2.currentSave.hero.name.ToUpper();
        }

        // In delete mode the skull and the cursor take deleteColor, and the selected occupied slot
        // reads DELETE?.
        if (delete)
        {
            del.transform.Find("skull").GetComponent<SpriteRenderer>().color = deleteColor;
            cursor.GetComponent<SpriteRenderer>().color = deleteColor;

            switch (sel)
            {
                case 0:
                    if (sl0.currentSave != null)
                    {
                        sl0.GetComponent<TextMesh>().text = "DELETE?";
                    }
                    break;
                case 1:
                    if (sl1.currentSave != null)
                    {
                        sl1.GetComponent<TextMesh>().text = "DELETE?";
                    }
                    break;
                case 2:
                    if (sl2.currentSave != null)
                    {
                        sl2.GetComponent<TextMesh>().text = "DELETE?";
                    }
                    break;
            }
        }
        else
        {
            del.transform.Find("skull").GetComponent<SpriteRenderer>().color = Color.white;
            cursor.GetComponent<SpriteRenderer>().color = regular;
        }
    }

    /// <summary>
    /// Loads only when enabled, on a slot and outside delete mode: it plays a sound, disables
    /// input, starts the 0.5 s countdown and flashes the slot. In delete mode it deletes
    /// save&lt;sel&gt;.xml (save1.xml for slot 1) and reloads all three slots, and delete mode
    /// stays on.
    /// </summary>
    void Press()
    {
        if (enabled && sel != 3 && !delete)
        {
            soundPlayer.PlaySound(0);

            enabled = false;
            timer = 0.5f;
            switch (sel)
            {
                case 0:
                    sl0.flashing = true;
                    break;
                case 1:
                    sl1.flashing = true;
                    break;
                case 2:
                    sl2.flashing = true;
                    break;
            }


        }
        else if (delete)
        {
            saveLoad.Delete("save" + sel + ".xml");
            sl0.Load();
            sl1.Load();
            sl2.Load();
        }
    }

    /// <summary>
    /// Passes sel to titleScreen first, so the chosen slot is known whether the game loads or the
    /// title screen continues.
    /// </summary>
    void LoadCurrent()
    {
        titleScreen.GiveSaveIndex(sel);
        if (s == null)
        {
            titleScreen.Next();
        }
        else
        {
            currentGame.LoadGame(sel); 
        }
    }
}
