// Stand-in for what the UnityEngine.PostProcessing package has beside src/UnityEngine/PostProcessing: the camera's
// behaviour holding a profile, the profile's chromatic aberration model and GraphicsUtils.Destroy. No effect is drawn.
using System;

namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	public class PostProcessingProfile : Object
	{
		public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
	}

	[Serializable]
	public class ChromaticAberrationModel
	{
		[Serializable]
		public struct Settings
		{
			public float intensity;
		}

		Settings m_Settings = new Settings { intensity = 0.1f };

		// A copy, as in the package: changes take effect when assigned back.
		public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
	}

	public static class GraphicsUtils
	{
		public static void Destroy(Object obj) { Object.Destroy(obj); }
	}
}
