using UnityEngine;

/// <summary>
/// Lays the dots under this object along the arc of a jump from the parent unit to this object's
/// position (the centre of the leap reticle); without a parent they are hidden.
/// </summary>
public class jumpDots : MonoBehaviour
{
	public unit parent;

	SpriteRenderer[] dots;

	void Start()
	{
		dots = GetComponentsInChildren<SpriteRenderer>();
	}

	void LateUpdate()
	{
		Vector2 from = parent != null ? parent.truePos : Vector2.zero;
		Vector2 to = transform.position;
		// The arc rises a quarter of the jump's length at its middle.
		float height = (to - from).magnitude / 4f;
		for (int i = 0; i < dots.Length; i++)
		{
			dots[i].enabled = parent != null;
			float t = (i + 1f) / (dots.Length + 1f);
			Vector2 p = Vector2.Lerp(from, to, t) + Vector2.up * height * 4f * t * (1f - t);
			dots[i].transform.position = new Vector3(p.x, p.y, transform.position.z);
		}
	}
}
