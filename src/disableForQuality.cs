using UnityEngine;

public class disableForQuality : MonoBehaviour
{
    public GameObject toDisable;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Active only at quality level index 1, checked every frame.
        toDisable.SetActive(QualitySettings.GetQualityLevel() == 1);
    }
}
