// Stand-in for UnityEngine.Bounds: Unity's axis-aligned box (centre and extents), as renderers and colliders report it.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size => extents * 2f;

		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}
}
