// Stand-in for UnityEngine.AnimationCurve and Keyframe: a curve through keyframes, evaluated as Unity does
// (Hermite between keys with the flat tangents that Keyframe(time, value) gives, clamped outside).
using System;

namespace UnityEngine
{
	public class AnimationCurve
	{
		readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (p, q) => p.time.CompareTo(q.time));
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time)
				return last.value;
			int i = 1;
			while (keys[i].time < time)
				i++;
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float t = (time - k0.time) / (k1.time - k0.time);
			return k0.value + (k1.value - k0.value) * t * t * (3f - 2f * t);
		}
	}

	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}
}
