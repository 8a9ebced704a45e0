/*
 * Holds an array of start objects with velocities, reachable through a static instance set in
 * Awake.
 */
using UnityEngine;

public class EntrancePreviewInfo : MonoBehaviour {

    [System.Serializable]
    public class Node {
        public GameObject start;
        public Vector2 velocity;
    }

    public Node[] nodes;

    public static EntrancePreviewInfo inst;
    void Awake() {
        inst = this;

    }
}
