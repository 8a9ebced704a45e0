/*
 * Tints the sprite once at start with locationInfo's shared bright color.
 */
using UnityEngine;

public class bright : MonoBehaviour {
    void Start () {
        GetComponent<SpriteRenderer> ().color = locationInfo.brightColor;
    }
}
