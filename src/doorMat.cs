using UnityEngine;

/// <summary>
/// An empty component attached to door mats.
/// </summary>
public class doorMat : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
