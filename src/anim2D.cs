using UnityEngine;

/// <summary>
/// Plays frames on the SpriteRenderer of its object, frameLengthMs per frame, after delaySeconds.
/// A looping animation goes back to loopPoint after the last frame; one that does not loop ends
/// there, destroying its object when autoKill is set, otherwise stopping on no sprite (endWithNull)
/// or on its last frame.
/// </summary>
public class anim2D : MonoBehaviour
{
	public Sprite[] frames;
	public int currentFrame;
	public float frameLengthMs = 50f;
	public bool loop;
	public int loopPoint;
	public bool autoKill = true;
	public bool endWithNull = true;
	public bool animating = true;
	public float delaySeconds;

	SpriteRenderer sr;
	float frameTimer;

	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		if (!animating || frames == null || frames.Length == 0)
		{
			return;
		}
		if (delaySeconds > 0f)
		{
			delaySeconds -= Time.deltaTime;
			return;
		}

		frameTimer += Time.deltaTime * 1000f;
		while (frameTimer >= frameLengthMs && animating)
		{
			frameTimer -= frameLengthMs;
			currentFrame++;
			if (currentFrame >= frames.Length)
			{
				if (loop)
				{
					currentFrame = loopPoint;
				}
				else
				{
					End();
					return;
				}
			}
		}

		if (sr != null && currentFrame < frames.Length)
		{
			sr.sprite = frames[currentFrame];
		}
	}

	void End()
	{
		animating = false;
		currentFrame = frames.Length - 1;
		if (autoKill)
		{
			Destroy(gameObject);
		}
		else if (sr != null)
		{
			sr.sprite = endWithNull ? null : frames[currentFrame];
		}
	}

	/// <summary>
	/// Starts the animation over from its first frame.
	/// </summary>
	public void Begin()
	{
		Reset();
		animating = true;
	}

	public void Reset()
	{
		currentFrame = 0;
		frameTimer = 0f;
	}

	public void Die()
	{
		Destroy(gameObject);
	}
}
