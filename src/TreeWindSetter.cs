using UnityEngine;

/// <summary>
/// Copies the sprite's material and sets _TexSize to the sprite's world-space bounds, so each tree
/// gets its own shader values.
/// </summary>
public class TreeWindSetter : MonoBehaviour {

	void Awake () {
		// Initialize sprite
		SpriteRenderer sr = GetComponent<SpriteRenderer>();

		Vector3 size = sr.bounds.size; // this is already in world space
		Vector4 _texSize = size;
		
		Material mat = new Material(sr.material);
		mat.SetVector("_TexSize", _texSize);
		sr.material = mat;
	}
}
