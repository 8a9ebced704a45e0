// Stand-in for UnityEngine.ParticleSystem: the playing state, particle count and module settings the game sets
// and reads; no particles are simulated. Its modules are small structs that write through to their system.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public class ParticleSystem : Component
	{
		// Unity's default is play on awake.
		bool playing = true, paused;
		int count;
		float simulationSpeed = 1f;
		MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
		MinMaxCurve startSizeValue = new MinMaxCurve(1f);
		bool emissionEnabled = true, collisionEnabled, limitVelocityEnabled;

		public bool isPlaying { get { return playing && !paused; } }
		public bool isStopped { get { return !playing && !paused; } }
		public int particleCount { get { return count; } }
		public Color startColor { get { return startColorValue.color; } set { startColorValue = value; } }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public CollisionModule collision { get { return new CollisionModule(this); } }
		public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get { return new LimitVelocityOverLifetimeModule(this); } }

		public void Play() { foreach (ParticleSystem p in Systems(true)) { p.playing = true; p.paused = false; } }
		public void Pause() { foreach (ParticleSystem p in Systems(true)) if (p.playing) { p.playing = false; p.paused = true; } }
		public void Clear() { foreach (ParticleSystem p in Systems(true)) p.count = 0; }
		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.playing = p.paused = false;
				if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.count = 0;
			}
		}
		/// <summary>
		/// Nothing ages, so the count only grows by count until a clear, whereas in Unity particles
		/// die after their lifetime and main.maxParticles caps the count.
		/// </summary>
		public void Emit(int count) { this.count += count; }

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
			public MinMaxGradient startColor { get { return ps.startColorValue; } set { ps.startColorValue = value; } }
			public MinMaxCurve startSize { get { return ps.startSizeValue; } set { ps.startSizeValue = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
		}

		public struct CollisionModule
		{
			readonly ParticleSystem ps;
			internal CollisionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.collisionEnabled; } set { ps.collisionEnabled = value; } }
		}

		public struct LimitVelocityOverLifetimeModule
		{
			readonly ParticleSystem ps;
			internal LimitVelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.limitVelocityEnabled; } set { ps.limitVelocityEnabled = value; } }
		}

		/// <summary>
		/// Holds only a constant colour, whereas Unity's MinMaxGradient also has gradient and
		/// random-between modes.
		/// </summary>
		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		/// <summary>
		/// Holds only a constant, whereas Unity's MinMaxCurve also has curve and random-between-two
		/// modes.
		/// </summary>
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
	}
}
