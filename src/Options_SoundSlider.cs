/*
 * Slider that sets a volume from a 0–1 position along a local X track, stored under
 * playerPrefString. That position is raised to raisedToPower, mapped into min–max and sent to the
 * mixer's "Volume" parameter, or to AudioListener.volume when no mixer is set. While the slider is
 * held, the preview sources fade in, and they fade out on release. The stored value is reread and
 * reapplied on Awake, Start and OnEnable.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Options_SoundSlider : MonoBehaviour
{
    public AudioMixer mixer;
    public AudioSource[] auds;
    public string playerPrefString;
    public float min = -80;
    public float max = 15;
    public float raisedToPower = 1;
    float currentPortion;
    private float vvv;
    public float minX;
    public float maxX;
    private menuButton mb;
    public SpriteRenderer selector;

    void Awake()
    {
        mb = GetComponent<menuButton>();

        Get();
        Set();
    }

    void Start()
    {

        Get();
        Set();
    }

    void OnEnable()
    {

        Get();
        Set();
    }

    void Update()
    {
        if (mb.ClickOn() || mb.Click())
        {
            vvv += Time.deltaTime * 4;

            Vector3 from = mb.Cam().ScreenToWorldPoint(FInput.mousePosition);

            from = transform.InverseTransformPoint(from);

            float portion = (from.x - minX) / (maxX - minX);


            portion = Mathf.Clamp(portion, 0, 1);

            currentPortion = portion;

            Set();
        }
        else
        {
            vvv -= Time.deltaTime * 4;
        }

        vvv = Mathf.Clamp(vvv, 0, 1);

        foreach (AudioSource aa in auds)
        {
            // Each source takes the fade level vvv and is restarted whenever it has stopped, so
            // the preview keeps sounding while faded in.
            aa.volume = vvv;
            if (!aa.isPlaying)
                aa.Play();
        }

        {
            Vector3 v = selector.transform.localPosition;
            v.x = minX + (maxX - minX) * currentPortion;
            selector.transform.localPosition = v;
        }
    }

    void Set()
    {

        currentPortion = Mathf.Clamp(currentPortion, 0, 1);

        // With the defaults -80 and 15 and a power of 1, a slider at half-way gives -80 + 95 × 0.5
        // = -32.5.
        float val = min + (max - min) * Mathf.Pow(currentPortion, raisedToPower);
        PlayerPrefs.SetFloat(playerPrefString, currentPortion);
        if (mixer != null)
        {
            mixer.SetFloat("Volume", val);
        }
        else
        {
            AudioListener.volume = val;
        }

    }

    void Get()
    {
        // When nothing is stored the value reads as -1. The fraction then comes from the listener
        // volume, or from the mixer's current value mapped back into 0–1. If the mixer lacks the
        // parameter, it falls back to 0.7.
        float val = PlayerPrefs.GetFloat(playerPrefString, -1);

        if (val < 0)
        {
            if (mixer == null)
            {
                val = AudioListener.volume;
            }
            else if (mixer.GetFloat("Volume", out val))
            {
                val = (val - min) / (max - min);
                val = Mathf.Clamp(val, 0, 1);

            }
            else
            {
                val = 0.7f;
            }
        }

        currentPortion = val;

        Vector3 v = selector.transform.localPosition;

        v.x = minX + (maxX - minX) * currentPortion;

        selector.transform.localPosition = v;
    }
}
