    /*
     * Plays the trailer and the gameplay video in turn forever, while three button-combo
     * coroutines listen for jumps to other scenes. Start keeps the SkipPostBattleToScene object
     * alive across scene loads, so that instance must already exist when this Start runs.
     */
    using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class Showreel : MonoBehaviour {
    public static Showreel inst;
    public VideoPlayer trailer;
    public VideoPlayer gameplay;
    bool vidPrepared;
    // Use this for initialization
    void Awake()
    {
        inst = this;
    }
    void Start()
    {
        DontDestroyOnLoad(SkipPostBattleToScene.inst.gameObject);
        StartCoroutine(Rtn());
        StartCoroutine(ToDemoRtn());
        StartCoroutine(ToNochwoodRtn());
    }
	
    void Update()
    {
    }

    IEnumerator ToDemoRtn()
    {
        // Four presses of Joy A in a row load the demo scene. The load happens only after the
        // combo coroutine completes.
        yield return StartCoroutine(tools.ButtonComboRtn("Joy A", "Joy A", "Joy A", "Joy A"));
        loadingScreen.LoadLevel(-1, "Showcase Demo", 0);
    }
    IEnumerator ToNochwoodRtn()
    {
        yield return StartCoroutine(tools.ButtonComboRtn("Joy X", "Joy X", "Joy X"));
        // Loads a bundled save, then waits two frames before the level switch.
        fgm.LoadSave(gameSaveLoader.LoadFromResources("saves/CH2"));
        yield return 1;
        yield return 1;
        loadingScreen.LoadLevel(-1, "nochwood", 0);
    }
    IEnumerator ToTitleRtn()
    {
        yield return StartCoroutine(tools.ButtonComboRtn("Joy LB", "Joy LB", "Joy LB"));
        loadingScreen.LoadLevel(-1, "newTitle", 0);
    }


    IEnumerator Rtn()
    {
        while (true)
        {
            trailer.enabled = true;
            trailer.Play();
            // Each video gets 4 seconds before isPlaying is polled, and 4 more after it stops,
            // before the other player takes over.
            yield return new WaitForSeconds(4f);
            while (trailer.isPlaying)
            {
                yield return 1;
            }
            yield return new WaitForSeconds(4f);

            trailer.Stop();
            trailer.enabled = false;
            gameplay.enabled = true;
            gameplay.Play();
            yield return new WaitForSeconds(4f);
            while (gameplay.isPlaying)
            {
                yield return 1;
            }
            yield return new WaitForSeconds(4f);
            gameplay.Stop();
            gameplay.enabled = false;
        }
    }

    void Prepared(VideoPlayer vPlayer)
    {
        vidPrepared = true;
        vPlayer.Play();
    }
}
