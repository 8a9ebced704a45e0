/*
 * Runs an endless storm: it waits a random interval, then plays a burst of numFlashes flashes.
 * Each flash sets the lightning tint and the darkness colour to a flash colour and fades both back
 * to their resting colours. The last two flashes of a burst schedule thunder, and the last one
 * also shakes the camera.
 */
using System.Collections;
using UnityEngine;

public class thunderstorm : MonoBehaviour
{
    public float minFlashInterval = 1f;
    public float maxFlashInterval = 10f;
    public float flashStayTime = 0.1f;
    public int numFlashes = 2;
    public MeshRenderer lightning;
    public MeshRenderer darknessMesh;
    Color lightningBaseCol;
    Color darknessBaseCol;

    Coroutine currentLightingRoutine;
    Coroutine currentDarknessRoutine;

    private void Start() {
        // The coroutine runs to its first yield immediately, so the base colours read below are
        // captured before any flash uses them.
        StartCoroutine(StormRoutine());

        lightningBaseCol = lightning.material.GetColor("_TintColor");
        lightning.material.SetColor("_TintColor",Color.black);

        darknessBaseCol = darknessMesh.material.GetColor("_Color");
    }

    private void Update() {

    }

    IEnumerator MeshColorLerp(MeshRenderer mr, string colorString, Color col1, Color col2, float speed, float variance) {
        mr.material.SetColor(colorString,col1);

        while (mr.material.GetColor(colorString) != col2) {
            yield return 1;
            // Each frame moves the colour a fraction of deltaTime*speed, randomly jittered by
            // variance*deltaTime, toward col2, until it compares equal to col2.
            mr.material.SetColor(colorString, Color.Lerp(mr.material.GetColor(colorString), col2, (Time.deltaTime) * speed + Random.Range(-variance*Time.deltaTime,variance*Time.deltaTime)));
        }
    }

    IEnumerator StormRoutine() {
        while (true) {
            yield return 1;
            yield return new WaitForSeconds(Random.Range(minFlashInterval,maxFlashInterval));
            // Yielding the started coroutine waits for the whole burst before the next interval
            // begins.
            yield return StartCoroutine(FlashRoutine());
        }
    }

    public IEnumerator FlashRoutine() {
        int i = numFlashes;
        while (i > 0) {
            i --;
            if (i == 0 && camSnapper.inst != null) {
                camSnapper.inst.StartCoroutine(camSnapper.inst.rumble(0.5f, 0.5f));
            }
            // Thunder is queued by name for the last two flashes, after a random delay of up to
            // 0.4 s.
            if (i == 1 || i == 0) Invoke("PlayThunder",Random.Range(0f,0.4f));
            // i counts down, so earlier flashes sit further from the base. With numFlashes 2, the
            // first flash lerps about 0.4 toward blue and away from white, while the last flash
            // uses the base lightning colour and near-white darkness.
            Color lCol = Color.Lerp(lightningBaseCol,Color.blue,0.4f*i + Random.Range(-0.2f, 0.2f));
            Color dCol = Color.Lerp(Color.white,darknessBaseCol,0.4f*i + Random.Range(-0.2f, 0.2f));
            StartCoroutine(MeshColorLerp(lightning,"_TintColor",lCol,Color.black,3f, 5f));
            StartCoroutine(MeshColorLerp(darknessMesh,"_Color",dCol,darknessBaseCol,3f,4f));
            yield return 1;
            yield return new WaitForSeconds(flashStayTime);
        }

    }
    void PlayThunder() {
        // The int overload excludes the upper bound, so one of four clips, 0 to 3, is picked.
        int i = Random.Range(0,4);
        soundPlayer.PlayFromResources("sounds/thunder/thunder" + i,1,1);
    }
}
