// Stand-in for the Unity engine (UnityEngine.ParticleSystem): no particles; a played system is alive for its duration (it plays on awake, as Unity's default).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private float duration = 1f;
		private Color startColor = Color.white;
		private bool playing = true;
		private float startTime = Time.time;

		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct MainModule
		{
			private readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public float duration { get { return system.duration; } set { system.duration = value; } }
			public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value.color; } }
		}

		public MainModule main { get { return new MainModule(this); } }
		/// <summary>
		/// Turns false once duration has passed since Play, as if the system never looped, though
		/// Unity's systems loop by default.
		/// </summary>
		public bool isPlaying { get { return playing && Time.time - startTime < duration; } }

		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }
		public void Clear() { }
		public bool IsAlive() { return isPlaying; }
	}
}
