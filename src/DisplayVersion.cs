using UnityEngine;

public class DisplayVersion : MonoBehaviour
{
    void Start()
    {
        // Reads the displayVersion text asset from Resources.
        TextAsset asset = Resources.Load<TextAsset>("displayVersion");
        string contents = asset.text;

        GetComponent<TextMesh>().text = contents;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
