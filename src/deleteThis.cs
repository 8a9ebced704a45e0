using UnityEngine;

/// <summary>
/// Runs in the editor too, so the object removes itself even outside play mode.
/// </summary>
[ExecuteInEditMode]
public class deleteThis : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // DestroyImmediate is used because deferred Destroy is not allowed in edit mode.
        DestroyImmediate(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
