/*
 * Turns the object to face a direction each frame, either the explicit direction field or its
 * movement since the last frame. In LateUpdate it places the shadow object at a fixed offset with
 * the same rotation.
 */
using UnityEngine;

public class BlipPointer : MonoBehaviour
{
	public bool explicitDirection;

	public Vector2 direction;

	public bool noDirection;

	private Vector3 prevPos;

	public GameObject shadow;

	private Vector3 toShadow;

	public bool override_toshadow;

	private void Start()
	{
		// The default shadow offset is 3 down and 0.2 deeper in z. override_toshadow keeps the
		// offset the shadow has in the scene instead.
		this.toShadow = new Vector3(0f, -3f, 0.2f);
		if (this.override_toshadow)
		{
			this.toShadow = this.shadow.transform.position - base.transform.position;
		}
	}

	private void Update()
	{
		if (!this.noDirection)
		{
			if (!this.explicitDirection)
			{
				// prevPos starts at zero, so the first frame's direction is the object's own
				// position.
				this.direction = base.transform.position - this.prevPos;
				this.prevPos = base.transform.position;
			}
			base.transform.right = this.direction;
		}
	}

	private void LateUpdate()
	{
		this.shadow.transform.position = base.transform.position + this.toShadow;
		this.shadow.transform.rotation = base.transform.rotation;
	}
}
