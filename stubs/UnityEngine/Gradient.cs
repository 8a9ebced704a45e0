// Stand-in for UnityEngine.Gradient and GradientAlphaKey: a colour gradient's keys, held for the renderers.
namespace UnityEngine
{
	public class Gradient
	{
		public GradientAlphaKey[] alphaKeys { get; set; }
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}
}
