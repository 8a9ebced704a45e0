using UnityEngine;

/// <summary>
/// A pose animation for a human unit's body parts, kept on the prefab
/// HumanAnimations/&lt;name&gt;; unitDrawer plays it frame by frame.
/// </summary>
public class HumanAnimation : MonoBehaviour
{
	[System.Serializable]
	public class Data
	{
		public Frame[] frames;
		public float frameLengthMs = 125f;
		public bool loop;
		/// <summary>The last pose stays after the animation has run out.</summary>
		public bool stay_indefinitely;
	}

	[System.Serializable]
	public class Frame
	{
		public Vector3 body_pos, skin_pos, head_pos, hair_pos, wep_pos, legs_pos;
		public Quaternion body_rot = Quaternion.identity, skin_rot = Quaternion.identity, head_rot = Quaternion.identity,
			hair_rot = Quaternion.identity, wep_rot = Quaternion.identity, legs_rot = Quaternion.identity;
		/// <summary>Null keeps the legs sprite already shown.</summary>
		public Sprite legs_sprite;
	}

	public Data data;

	public static HumanAnimation GetAnimation(string name)
	{
		GameObject go = Resources.Load<GameObject>("HumanAnimations/" + name);
		if (go != null)
		{
			return go.GetComponent<HumanAnimation>();
		}
		return null;
	}

	/// <summary>
	/// The frame shown after the given seconds, or -1 once a non-looping animation is over.
	/// </summary>
	public int GetFrameIndex(float seconds)
	{
		int frame = Mathf.FloorToInt(seconds * 1000f / data.frameLengthMs);
		if (frame >= data.frames.Length)
		{
			if (!data.loop)
			{
				return -1;
			}
			frame %= data.frames.Length;
		}
		return frame;
	}
}
