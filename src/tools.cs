using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The game's static helpers: pixel snapping, angles, alpha fades, easing, array helpers and the
/// small coroutines that callers start with StartCoroutine.
/// Angles are radians counter-clockwise from +x, in [0, 2pi); one world unit is one art pixel.
/// </summary>
public static class tools
{
	/// <summary>
	/// Filled by SmoothMove with the current speed while it moves, and 0 once it has arrived.
	/// </summary>
	public class speedReturn
	{
		public float speed;
	}

	#region Vectors

	/// <summary>
	/// Snaps x and y to whole units (pixels) and sets z, which is how sprites get their depth.
	/// </summary>
	public static Vector3 RoundVector(this Vector2 v, float z)
	{
		return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), z);
	}

	/// <summary>
	/// Snaps x and y to whole units and keeps z.
	/// </summary>
	public static Vector3 RoundVector(Vector3 v)
	{
		return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), v.z);
	}

	/// <summary>
	/// An actor's drawn position: snapped to whole units, lower on screen drawn in front.
	/// </summary>
	public static Vector3 RoundActorPosition(Vector2 v)
	{
		return RoundVector(v, v.y * 0.01f);
	}

	public static Vector3 FloorVector(Vector2 v, float z)
	{
		return new Vector3(Mathf.Floor(v.x), Mathf.Floor(v.y), z);
	}

	/// <summary>
	/// The position with the given z, unsnapped.
	/// </summary>
	public static Vector3 DoVector(Vector2 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	/// <summary>
	/// True when v lies inside the box from low to high, edges included.
	/// </summary>
	public static bool BetweenVectors(Vector2 v, Vector2 low, Vector2 high)
	{
		return v.x >= low.x && v.x <= high.x && v.y >= low.y && v.y <= high.y;
	}

	/// <summary>
	/// Lerps toward the target by t, moving at least minStep so it always arrives.
	/// </summary>
	public static Vector3 MLerp(Vector3 current, Vector3 target, float t, float minStep)
	{
		return Vector3.MoveTowards(Vector3.Lerp(current, target, t), target, minStep);
	}

	/// <summary>
	/// Rotates v counter-clockwise by angle radians.
	/// </summary>
	public static Vector2 RotateVector(this Vector2 v, float angle)
	{
		float c = (float)Math.Cos(angle);
		float s = (float)Math.Sin(angle);
		return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
	}

	#endregion

	#region Angles

	/// <summary>
	/// The direction of v in radians, counter-clockwise from +x, in [0, 2pi).
	/// </summary>
	public static float TrueAngle(this Vector2 v)
	{
		float a = (float)Math.Atan2(v.y, v.x);
		if (a < 0f)
		{
			a += Mathf.PI * 2f;
		}
		return a;
	}

	public static float TrueAngleDegrees(Vector2 v)
	{
		return TrueAngle(v) * 180f / Mathf.PI;
	}

	/// <summary>
	/// Which of n equal sectors v points into; sector 0 is centred on +x and they count
	/// counter-clockwise.
	/// </summary>
	public static int TrueAngleInt(Vector2 v, int n)
	{
		return AngleToInt(TrueAngle(v), n);
	}

	/// <summary>
	/// The sector (0 to n-1) of an angle in radians, sector i being centred on i * 2pi / n.
	/// </summary>
	public static int AngleToInt(float angle, int n)
	{
		int i = Mathf.RoundToInt(angle / (Mathf.PI * 2f / n)) % n;
		if (i < 0)
		{
			i += n;
		}
		return i;
	}

	public static Vector2 AngleToVector(float angle)
	{
		return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
	}

	/// <summary>
	/// The angle between two directions in radians, from 0 to pi.
	/// </summary>
	public static float GetAngleRadians(Vector2 a, Vector2 b)
	{
		float d = Vector2.Dot(a.normalized, b.normalized);
		return (float)Math.Acos(Mathf.Clamp(d, -1f, 1f));
	}

	/// <summary>
	/// True when the two directions are more than 90 degrees apart.
	/// </summary>
	public static bool AngleOverNinety(Vector2 a, Vector2 b)
	{
		return Vector2.Dot(a, b) < 0f;
	}

	/// <summary>
	/// Turns the sprite to face the given angle in degrees.
	/// </summary>
	public static void OrientSprite(SpriteRenderer sr, float degrees)
	{
		sr.transform.rotation = Quaternion.Euler(0f, 0f, degrees);
	}

	#endregion

	#region Numbers and colours

	/// <summary>
	/// Moves current toward target by at most delta, without passing it.
	/// </summary>
	public static float FloatMoveTo(float current, float target, float delta)
	{
		if (Mathf.Abs(target - current) <= delta)
		{
			return target;
		}
		return current + Math.Sign(target - current) * delta;
	}

	public static float MoveFloatTowards(float current, float target, float delta)
	{
		return FloatMoveTo(current, target, delta);
	}

	/// <summary>
	/// Eases from a to b as t runs 0 to 1: slow at both ends, the steepness set by power (2 is a
	/// quadratic ease in and out).
	/// </summary>
	public static float SmoothStep(float from, float to, float t, float power)
	{
		t = Mathf.Clamp01(t);
		float e;
		if (t < 0.5f)
		{
			e = Mathf.Pow(t * 2f, power) / 2f;
		}
		else
		{
			e = 1f - Mathf.Pow((1f - t) * 2f, power) / 2f;
		}
		return from + (to - from) * e;
	}

	/// <summary>
	/// The start speed that reaches the final speed after distance under a constant acceleration
	/// (negative to slow down): v0² = v² - 2ad.
	/// </summary>
	public static float Kinematics_StartVelocityToReachDestination(float finalVelocity, float distance, float acceleration)
	{
		return Mathf.Sqrt(finalVelocity * finalVelocity - 2f * acceleration * distance);
	}

	/// <summary>
	/// Raises r, g and b to the power p, keeping alpha; powers under 1 lighten.
	/// </summary>
	public static Color ColorPow(Color c, float p)
	{
		return new Color(Mathf.Pow(c.r, p), Mathf.Pow(c.g, p), Mathf.Pow(c.b, p), c.a);
	}

	/// <summary>
	/// Moves each channel toward the target's by at most delta.
	/// </summary>
	public static Color MoveColorTowards(Color current, Color target, float delta)
	{
		return new Color(FloatMoveTo(current.r, target.r, delta), FloatMoveTo(current.g, target.g, delta), FloatMoveTo(current.b, target.b, delta), FloatMoveTo(current.a, target.a, delta));
	}

	/// <summary>
	/// Straight-line distance between two colours over r, g, b and a.
	/// </summary>
	public static float ColorDistance(Color a, Color b)
	{
		float r = a.r - b.r, g = a.g - b.g, bl = a.b - b.b, al = a.a - b.a;
		return Mathf.Sqrt(r * r + g * g + bl * bl + al * al);
	}

	/// <summary>
	/// A team's colour from teamColors, indexed by team; a player-team unit the player can't command
	/// takes entry 2 and a potential ally entry 3. Without a battle manager the colours come from
	/// the teamColorsHolder prefab.
	/// </summary>
	public static Color GetTeamColor(int team, bool commandable, bool potentialAlly)
	{
		Color[] colors;
		if (manager.inst != null)
		{
			colors = manager.inst.teamColors;
		}
		else
		{
			colors = Resources.Load<GameObject>("teamColorsHolder").GetComponent<teamColorsHolder>().teamColors;
		}
		if (potentialAlly)
		{
			return colors[3];
		}
		if (team == 0 && !commandable)
		{
			return colors[2];
		}
		return colors[team];
	}

	#endregion

	#region Alpha

	// A missing renderer (null) is skipped: matchParentAlpha clears both its sprite and its text
	// though an object has only one of them.
	public static void SetAlpha(this SpriteRenderer sr, float a)
	{
		if (sr == null)
		{
			return;
		}
		Color c = sr.color;
		c.a = a;
		sr.color = c;
	}

	public static void SetAlpha(this TextMesh t, float a)
	{
		if (t == null)
		{
			return;
		}
		Color c = t.color;
		c.a = a;
		t.color = c;
	}

	public static void SetAlpha(this Graphic g, float a)
	{
		Color c = g.color;
		c.a = a;
		g.color = c;
	}

	/// <summary>
	/// Moves the alpha toward a by at most delta.
	/// </summary>
	public static void MoveAlphaTo(this SpriteRenderer sr, float a, float delta)
	{
		SetAlpha(sr, FloatMoveTo(sr.color.a, a, delta));
	}

	public static void MoveAlphaTo(this TextMesh t, float a, float delta)
	{
		SetAlpha(t, FloatMoveTo(t.color.a, a, delta));
	}

	public static void MoveAlphaTo(this Graphic g, float a, float delta)
	{
		SetAlpha(g, FloatMoveTo(g.color.a, a, delta));
	}

	#endregion

	#region Objects, resources and arrays

	/// <summary>
	/// A new copy of the prefab at this Resources path.
	/// </summary>
	public static GameObject CreateFromResources(string path)
	{
		return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
	}

	/// <summary>
	/// Frame i of the sprite sheet at this Resources path.
	/// </summary>
	public static Sprite GetSprite(string path, int i)
	{
		return Resources.LoadAll<Sprite>(path)[i];
	}

	/// <summary>
	/// The sound effects' mixer group, as soundPlayer holds it.
	/// </summary>
	public static AudioMixerGroup SFXMixerGroup()
	{
		if (soundPlayer.inst == null)
		{
			return null;
		}
		return soundPlayer.inst.sfxMixer;
	}

	/// <summary>
	/// Replaces the stat tokens (%STR, %DEF, %VIT, %SPD, %RNG, and (1/2)) with their icons.
	/// </summary>
	public static string InsertStatIcons(string s)
	{
		s = s.Replace("%STR", "<sprite name=\"str\">");
		s = s.Replace("%DEF", "<sprite name=\"def\">");
		s = s.Replace("%VIT", "<sprite name=\"vit\">");
		s = s.Replace("%SPD", "<sprite name=\"spd\">");
		s = s.Replace("%RNG", "<sprite name=\"rng\">");
		s = s.Replace("(1/2)", "<sprite name=\"half\">");
		return s;
	}

	/// <summary>
	/// Opens the folder in the system's file browser.
	/// </summary>
	public static void OpenInFileExplorer(string path)
	{
		Application.OpenURL("file://" + path);
	}

	public static T[] AddToArray<T>(T[] array, T item)
	{
		T[] n = new T[array.Length + 1];
		Array.Copy(array, n, array.Length);
		n[array.Length] = item;
		return n;
	}

	public static T[] RemoveFromArray<T>(T[] array, int index)
	{
		T[] n = new T[array.Length - 1];
		Array.Copy(array, 0, n, 0, index);
		Array.Copy(array, index + 1, n, index, array.Length - index - 1);
		return n;
	}

	/// <summary>
	/// A copy of the array (null stays null).
	/// </summary>
	public static T[] DuplicateArray<T>(T[] array)
	{
		if (array == null)
		{
			return null;
		}
		return (T[])array.Clone();
	}

	#endregion

	#region Coroutines

	/// <summary>
	/// Fades the sprite's alpha to max (toVisible) or min at speed per second.
	/// </summary>
	public static IEnumerator FadeSprite(SpriteRenderer sr, bool toVisible, float speed, float max, float min)
	{
		float target = toVisible ? max : min;
		while (sr.color.a != target)
		{
			MoveAlphaTo(sr, target, Time.deltaTime * speed);
			yield return null;
		}
	}

	/// <summary>
	/// Turns the volume down to 0 over the given seconds, then stops the source.
	/// </summary>
	public static IEnumerator FadeOutAudio(AudioSource aud, float time)
	{
		float start = aud.volume;
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			aud.volume = Mathf.Lerp(start, 0f, t / time);
			yield return null;
		}
		aud.volume = 0f;
		aud.Stop();
	}

	/// <summary>
	/// Plays the sound at this Resources path after delay seconds.
	/// </summary>
	public static IEnumerator PlaySoundDelay(string path, float volume, float delay)
	{
		yield return new WaitForSeconds(delay);
		soundPlayer.PlayFromResources(path, volume);
	}

	/// <summary>
	/// Waits until the buttons are pressed in this exact order; a wrong button of the combo starts
	/// it over.
	/// </summary>
	public static IEnumerator ButtonComboRtn(params string[] buttons)
	{
		int next = 0;
		while (next < buttons.Length)
		{
			yield return null;
			foreach (string b in buttons)
			{
				if (!Input.GetButtonDown(b))
				{
					continue;
				}
				if (b == buttons[next])
				{
					next++;
				}
				else
				{
					next = b == buttons[0] ? 1 : 0;
				}
				break;
			}
		}
	}

	// A flicker is five blinks, each 0.05 s hidden and 0.05 s shown; endHidden leaves the target
	// hidden afterwards.
	const int flickers = 5;
	const float flickerTime = 0.05f;

	public static IEnumerator FlickerSprite(SpriteRenderer sr, bool endHidden)
	{
		for (int i = 0; i < flickers; i++)
		{
			sr.enabled = false;
			yield return new WaitForSeconds(flickerTime);
			sr.enabled = true;
			yield return new WaitForSeconds(flickerTime);
		}
		sr.enabled = !endHidden;
	}

	public static IEnumerator FlickerText(TextMesh text, bool endHidden)
	{
		Renderer r = text.GetComponent<Renderer>();
		for (int i = 0; i < flickers; i++)
		{
			r.enabled = false;
			yield return new WaitForSeconds(flickerTime);
			r.enabled = true;
			yield return new WaitForSeconds(flickerTime);
		}
		r.enabled = !endHidden;
	}

	public static IEnumerator FlickerObject(GameObject g, bool endHidden)
	{
		for (int i = 0; i < flickers; i++)
		{
			g.SetActive(false);
			yield return new WaitForSeconds(flickerTime);
			g.SetActive(true);
			yield return new WaitForSeconds(flickerTime);
		}
		g.SetActive(!endHidden);
	}

	/// <summary>
	/// Flickers a clicked button's sprite; the button reports flickering meanwhile.
	/// </summary>
	public static IEnumerator FlickerButton(menuButton mb)
	{
		mb.flickering = true;
		yield return FlickerSprite(mb.GetComponent<SpriteRenderer>(), false);
		mb.flickering = false;
	}

	/// <summary>
	/// Moves from one point to another in a straight line, starting and ending at minSpeed and
	/// reaching maxSpeed halfway, calling place with each new point. ret, if given, holds the
	/// current speed and 0 once arrived. Stops early if place returns false.
	/// </summary>
	static IEnumerator SmoothPath(Vector2 from, Vector2 to, float maxSpeed, float minSpeed, speedReturn ret, Func<Vector2, bool> place)
	{
		float full = (to - from).magnitude;
		Vector2 pos = from;
		while (pos != to)
		{
			float progress = full > 0f ? 1f - (to - pos).magnitude / full : 1f;
			float speed = Mathf.Lerp(minSpeed, maxSpeed, Mathf.Sin(progress * Mathf.PI));
			if (ret != null)
			{
				ret.speed = speed;
			}
			pos = Vector2.MoveTowards(pos, to, speed * Time.deltaTime);
			if (!place(pos))
			{
				break;
			}
			yield return null;
		}
		if (ret != null)
		{
			ret.speed = 0f;
		}
	}

	/// <summary>
	/// Slides the object from one point to another (keeping its z), easing between minSpeed and
	/// maxSpeed; local moves its localPosition instead.
	/// </summary>
	public static IEnumerator SmoothMove(GameObject g, Vector2 from, Vector2 to, float maxSpeed, float minSpeed, bool local, speedReturn ret)
	{
		return SmoothPath(from, to, maxSpeed, minSpeed, ret, p =>
		{
			if (local)
			{
				g.transform.localPosition = new Vector3(p.x, p.y, g.transform.localPosition.z);
			}
			else
			{
				g.transform.position = new Vector3(p.x, p.y, g.transform.position.z);
			}
			return true;
		});
	}

	/// <summary>
	/// Moves the object toward the location at a constant speed, keeping its z.
	/// </summary>
	public static IEnumerator MoveTo(GameObject g, Vector2 location, float speed)
	{
		while ((Vector2)g.transform.position != location)
		{
			Vector2 p = Vector2.MoveTowards(g.transform.position, location, speed * Time.deltaTime);
			g.transform.position = new Vector3(p.x, p.y, g.transform.position.z);
			yield return null;
		}
	}

	/// <summary>
	/// Glides the main camera from one point to another, easing between minSpeed and maxSpeed.
	/// Like the other scripted camera glides, it gives up when the player pans, unless forced.
	/// </summary>
	public static IEnumerator SmoothMainCamMove(Vector2 from, Vector2 to, float maxSpeed, float minSpeed = 5f, bool forced = false)
	{
		camSnapper cs = Camera.main.GetComponent<camSnapper>();
		return SmoothPath(from, to, maxSpeed, minSpeed, null, p =>
		{
			if (cs.panning && !forced)
			{
				return false;
			}
			cs.truePos = p;
			return true;
		});
	}

	/// <summary>
	/// Glides the main camera from where it is to the location, speed being the top speed.
	/// </summary>
	public static IEnumerator SmoothCamMove2(Vector2 location, float speed)
	{
		return SmoothMainCamMove(Camera.main.GetComponent<camSnapper>().truePos, location, speed);
	}

	/// <summary>
	/// Moves the main camera to the location at a constant speed; it gives up when the player
	/// pans, unless forced.
	/// </summary>
	public static IEnumerator MainCamMoveTo(Vector2 location, float speed, bool forced)
	{
		camSnapper cs = Camera.main.GetComponent<camSnapper>();
		while (cs.truePos != location)
		{
			if (cs.panning && !forced)
			{
				yield break;
			}
			cs.truePos = Vector2.MoveTowards(cs.truePos, location, speed * Time.deltaTime);
			yield return null;
		}
	}

	#endregion
}
