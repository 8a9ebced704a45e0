/*
 * Defeat screen. Started under a totalUI parent, it records the defeat on the caravan, clears the
 * battle reward and registers itself as inst. Each frame it pins itself at the origin with z 100,
 * and it detaches from its parent once defeatObject is active.
 */
using UnityEngine;

public class defeat : MonoBehaviour
{
    public static defeat inst;
    public GameObject defeatObject;

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Without a totalUI parent, it hides itself and skips all defeat bookkeeping.
        if(transform.parent.GetComponent<totalUI>() == null)
        {
            gameObject.SetActive(false);
            return;
        }

        fgm.GetCaravan().Defeat();
        fgm.ClearBattleReward();
        inst = this;
        Transform t = transform.Find("Press Esc");

        // The Press Esc prompt is hidden whenever a NetGamesClient instance exists.
        if(t != null && NetGamesClient.inst != null)
        {
            t.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {

    }

    void LateUpdate()
    {
        transform.position = new Vector3(0f, 0f, 100f);

        if (defeatObject.activeSelf)
        {
            transform.parent = null;
        }
    }
}
