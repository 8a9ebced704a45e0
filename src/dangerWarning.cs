/*
 * Danger banner whose text fades in or out with the enabled flag while the object scrolls left and
 * wraps around. A coroutine meanwhile blends the banner color back and forth between col1 and
 * col2. The static inst lets other code reach the banner and toggle it.
 */
using UnityEngine;
using System.Collections;

public class dangerWarning : MonoBehaviour
{

    public Color col1 = Color.white;
    public Color col2 = Color.white;
    public SpriteRenderer banner;
    public TextMesh text;
    public float offset = 192;
    public bool enabled;

    public static dangerWarning inst;

    private Color textCol;
    private float a;

    // Use this for initialization
    void Awake()
    {
        textCol = text.color;
        inst = this;

        // Starting disabled hides the text and banner at once instead of fading them out from full
        // alpha.
        if (!enabled) { text.color = Color.clear; banner.color = Color.clear; a = 0; }
    }

    void Start()
    {
        StartCoroutine(warningRoutine());
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha changes by 4 per second, so a full fade takes 0.25 s. The clamped a also sets the
        // banner alpha in the coroutine.
        if (enabled) { a += Time.deltaTime * 4; }
        else { a -= Time.deltaTime * 4; }

        if (a > 1) a = 1;
        if (a < 0) a = 0;

        text.color = new Color(textCol.r, textCol.g, textCol.b, a);


        transform.Translate(new Vector3(-24 * Time.deltaTime, 0, 0));
        // Once x passes -offset, the object jumps 2*offset to the right, which is 384 with the
        // default offset.
        if (transform.position.x < -offset) { transform.Translate(new Vector3(offset * 2, 0, 0)); }
    }

    private IEnumerator warningRoutine()
    {
        while (true)
        {
            float timePerTransition = 1;
            float t = 0;

            while (t < 1)
            {
                t += Time.deltaTime;
                // t counts seconds, so each blend lasts about one second before the direction
                // reverses.
                Color curr = new Color(Mathf.SmoothStep(col1.r, col2.r, t), Mathf.SmoothStep(col1.g, col2.g, t), Mathf.SmoothStep(col1.b, col2.b, t), a);
                banner.color = curr;
                yield return 1;
            }

            timePerTransition = 1;
            t = 0;

            while (t < 1)
            {
                t += Time.deltaTime;
                Color curr = new Color(Mathf.SmoothStep(col2.r, col1.r, t), Mathf.SmoothStep(col2.g, col1.g, t), Mathf.SmoothStep(col2.b, col1.b, t), a);
                banner.color = curr;
                yield return 1;
            }
        }
    }
}
