/*
 * Drags a selector sprite along a local X track from minX to maxX while its menuButton is pressed.
 * The pointer position is mapped to a value between min and max and stored under playerPrefString.
 * Each frame the selector is then placed from that value.
 */
using UnityEngine;

public class Options_Slider : MonoBehaviour
{
    public string playerPrefString;
    public float min = 0.4f;
    public float max = 10;
    public float defaultAmt = 1;
    float currentPortion;
    private float vvv;
    public float minX;
    public float maxX;
    private menuButton mb;
    public SpriteRenderer selector;

    void Awake()
    {
        mb = GetComponent<menuButton>();
    }

    void Start()
    {
    }

    void OnEnable()
    {
    }

    void Update()
    {




        if (mb.ClickOn() || mb.Click())
        {
            vvv += Time.deltaTime * 4;

            Vector3 from = mb.Cam().ScreenToWorldPoint(FInput.mousePosition);

            from = transform.InverseTransformPoint(from);

            // Pointer X relative to the track becomes a fraction, clamped to 0–1, then scaled into
            // min–max. With the defaults 0.4 and 10, the track midpoint gives 0.4 + 9.6 × 0.5 =
            // 5.2.
            float portion = (from.x - minX) / (maxX - minX);

            portion = Mathf.Clamp(portion, 0, 1);

            portion = min + (max - min) * portion;

            currentPortion = portion;

            Set();
        }
        else
        {
            vvv -= Time.deltaTime * 4;
        }



        // Maps the value back to a 0–1 fraction to place the selector. Values outside min–max pin
        // the selector to the nearer end.
        float portion2 = (currentPortion - min) / (max - min);

        portion2 = Mathf.Clamp(portion2, 0, 1);

        vvv = Mathf.Clamp(vvv, 0, 1);

        Vector3 v = selector.transform.localPosition;
        v.x = minX + (maxX - minX) * portion2;
        selector.transform.localPosition = v;


    }

    void Set()
    {
        float val = min + (max - min) * currentPortion;
        PlayerPrefs.SetFloat(playerPrefString, currentPortion);

    }

    void Get()
    {
        float val = PlayerPrefs.GetFloat(playerPrefString, defaultAmt);

        if (val < 0)
        {
            val = defaultAmt;
        }

        currentPortion = (val - min) / (max - min);

        Vector3 v = selector.transform.localPosition;

        val = (currentPortion - min) / (max - min);

        Mathf.Clamp(val, 0, 1);

        v.x = minX + (maxX - minX) * val;

        selector.transform.localPosition = v;
    }
}
