/*
 * Fades the title music in after a short delay and holds it while TitleMenu.inst.current is 0. It
 * then fades the music out and hands playback back to TitleMusicPlayer.
 */
using System.Collections;
using UnityEngine;

public class TitleMenu_Music : MonoBehaviour
{
    private AudioSource aud;

    void Start()
    {
        aud = GetComponent<AudioSource>();
        StartCoroutine(Rtn());
    }

    private IEnumerator Rtn()
    {
        yield return new WaitForSeconds(.3f);

        aud.volume = .02f;
        aud.Play();

        yield return new WaitForSeconds(.6f);

        // Rises 0.01 per second, so going from 0.02 to 0.28 would take about 26 seconds; leaving
        // menu 0 stops the rise early, and the next loop then sets 0.25.
        while (aud.volume < .28f)
        {
            yield return 1;
			aud.volume += Time.deltaTime * .01f;
			if (TitleMenu.inst.current != 0)
			{
				break;
			}
        }

        while (TitleMenu.inst.current==0)
        {
            aud.volume = .25f;
            yield return 1;
        }
        while (aud.volume > 0)
        {
            yield return 1;
            // Falls 0.3 per second, so from 0.25 it reaches zero in under a second.
            aud.volume -= Time.deltaTime * .3f;
        }
        aud.volume = 0;

        TitleMusicPlayer.inst.UnPause();
        TitleMusicPlayer.inst.index = -1;
    }
}
