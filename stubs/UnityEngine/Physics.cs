// Stand-in for UnityEngine.Physics, Rigidbody, ForceMode and WindZone: plain holders of the values the game sets
// and reads; there is no 3D simulation.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5 }

	public static class Physics
	{
		public static bool autoSimulation = true;
		public static void Simulate(float step) { }
	}

	public class Rigidbody : Component
	{
		public Vector3 angularVelocity;
		public float maxAngularVelocity = 7f;

		// No simulation, so torque changes nothing.
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
	}

	public class WindZone : Component
	{
		public float windMain = 1f;
	}
}
