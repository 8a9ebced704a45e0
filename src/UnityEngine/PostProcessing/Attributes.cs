/*
 * Property attributes whose constructors store one value each for property drawers of
 * post-processing settings; TrackballGroupAttribute carries no value.
 */
namespace UnityEngine.PostProcessing
{
	public sealed class GetSetAttribute : PropertyAttribute
	{
		public readonly string name;
		
		/// <summary>
		/// Unlike name, dirty is not readonly and can be changed after construction.
		/// </summary>
		public bool dirty;
		
		public GetSetAttribute(string name)
		{
			this.name = name;
		}
	}
	public sealed class MinAttribute : PropertyAttribute
	{
		public readonly float min;

		public MinAttribute(float min)
		{
			this.min = min;
		}
	}
	public sealed class TrackballAttribute : PropertyAttribute
	{
		public readonly string method;

		public TrackballAttribute(string method)
		{
			this.method = method;
		}
	}
	public sealed class TrackballGroupAttribute : PropertyAttribute {}
}
