/*
 * Scrolls a background by velocity each frame in a float position. When an axis exceeds limit,
 * bounceBack is added on that axis; only crossing above the limit is checked. LateUpdate writes
 * the position scaled by pixScale, passed through tools.RoundVector and divided back.
 */
using UnityEngine;

public class bgScroller : MonoBehaviour
{
	public Vector2 velocity;

	public Vector2 limit;

	public Vector2 bounceBack;

	private Vector2 truePos;

	public float pixScale = 1f;

	public float z = 25f;

	private void Start()
	{
		this.truePos = base.transform.localPosition;
	}

	private void Update()
	{
		this.truePos += this.velocity * Time.deltaTime;
		if (this.truePos.x > this.limit.x)
		{
			this.truePos += new Vector2(this.bounceBack.x, 0f);
		}
		if (this.truePos.y > this.limit.y)
		{
			this.truePos += new Vector2(0f, this.bounceBack.y);
		}
	}

	private void LateUpdate()
	{
		base.transform.localPosition = tools.RoundVector(this.truePos * this.pixScale, this.z) / this.pixScale;
	}
}
