/*
 * Works as a clickable lobby music toggle. On start it reads the saved "lobbyMusic" setting. Each
 * frame it tints its sprite while the mouse is over its 2D collider, flips and saves the setting
 * on a left click, and pauses or restarts the music player. It then shows the on or off sprite.
 */
using UnityEngine;

public class musicAdjuster : MonoBehaviour
{
    public Color highlight;
    public Color regular;
    public musicPlayer mp;

    public Sprite on;
    public Sprite off;

    bool isOn = true;

    void Start()
    {
        // A missing key defaults to 1, so music starts on.
        isOn = PlayerPrefs.GetInt("lobbyMusic", 1) == 1;
        if (!isOn)
        {
            PlayerPrefs.SetInt("lobbyMusic", 0);
            mp.Pause();
            mp.playOnStart = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The mouse position is converted to world space because OverlapPoint tests world
        // coordinates.
        var mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        if (GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
            GetComponent<SpriteRenderer>().color = highlight;
            if (FInput.GetMouseButtonDown(0))
            {
                isOn = !isOn;
                if (!isOn)
                {
                    PlayerPrefs.SetInt("lobbyMusic", 0);
                    mp.Pause();
                }
                else
                {
                    PlayerPrefs.SetInt("lobbyMusic", 1);
                    mp.StartBackUp();
                }
            }
        }
        else
        {
            GetComponent<SpriteRenderer>().color = regular;
        }

        // The sprite is set every frame from isOn, so it follows a click on the same frame.
        if (isOn)
        {
            GetComponent<SpriteRenderer>().sprite = on;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = off;
        }
    }
}
