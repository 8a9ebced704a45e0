/*
 * Rebuilds the static grid map from scene colliders every time this component is enabled.
 */
using UnityEngine;

public class RefreshGridmap : MonoBehaviour {

    private void OnEnable()
    {
        Debug.Log("Refreshed Gridmap");
        Gridmap.StaticCreateFromColliderTest();
    }
}
