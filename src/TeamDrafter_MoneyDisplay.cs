/*
 * Shows the party's point total as a counter that moves toward actualAmount, with a "/limit"
 * suffix tinted over_limit_color once the total passes the joined match's point limit. While the
 * counter moves, a tick plays every 0.07 seconds. Its pitch rises for increases and falls for
 * decreases, clamped to 0.5–1.5. The label also jolts to a random offset that LateUpdate eases it
 * toward.
 */
using System;
using UnityEngine;

public class TeamDrafter_MoneyDisplay : MonoBehaviour
{
	public static TeamDrafter_MoneyDisplay inst;
	public TextMesh text;

	Vector3 home;
	public int actualAmount = 0;
	/// <summary>
	/// Kept as a float so it can advance in fractional steps; Show truncates it for display.
	/// </summary>
	float displayAmount = 0;
	AudioSource aud;
	Vector3 displace = Vector3.zero;

	public AudioClip reg;

	public void SetAmountInstant(int amt)
	{
		actualAmount = amt;
		displayAmount = amt;
	}

	void Awake()
	{
		inst = this;
		displayAmount = 0;
	}

	void Start()
	{
		home = transform.localPosition;
		inst = this;
		displayAmount = actualAmount;
		Show();
		aud = GetComponent<AudioSource>();
	}

	void Show()
	{
		// With no joined match there is no limit, and a limit of 0 or less shows the bare number.
		if (TeamDrafter.inst != null && TeamDrafter.joining_match != null)
		{
			limit = TeamDrafter.joining_match.point_limit;
		}
		else
		{
			limit = -1;
		}

		string str = ((int)displayAmount).ToString();
		if (limit > 0)
		{
			str += "/" + limit;
			if (displayAmount > limit)
			{
				str = "<color=#" + UnityEngine.ColorUtility.ToHtmlStringRGB(over_limit_color) + ">" + str + "</color>";
			}
		}
		text.text = str;
	}

	int limit = -1;
	public Color over_limit_color = Color.red;
	float at = 0;

	void Update()
	{
		int start_i = (int)displayAmount;
		bool shake = false;

		bool transition = (actualAmount != (int)displayAmount);

		if (!transition)
		{
			// Pitch resets only after the last tick finishes playing.
			if (!aud.isPlaying)
			{
				aud.pitch = 1f;
			}
		}
		else
		{
			shake = true;
		}

		if (transition)
		{
			at -= Time.deltaTime;
			if (at <= 0f)
			{
				displace = UnityEngine.Random.insideUnitSphere * 0.6f;

				if (actualAmount > displayAmount)
				{
					aud.pitch += 0.01f;
				}
				else
				{
					aud.pitch -= 0.01f;
				}
				aud.pitch = Mathf.Clamp(aud.pitch, 0.5f, 1.5f);
				aud.clip = reg;
				aud.Play();

				at = 0.07f;
			}

			displayAmount = tools.FloatMoveTo(displayAmount, actualAmount, Time.deltaTime * 400f);
		}
		else
		{
			// Zeroing the timer lets the first tick of the next change play at once.
			at = 0;
			displace = Vector3.zero;
		}

		Show();
	}

	void LateUpdate()
	{
		transform.localPosition = Vector3.Lerp(transform.localPosition, home + displace, Time.deltaTime * 8f);
	}
}
