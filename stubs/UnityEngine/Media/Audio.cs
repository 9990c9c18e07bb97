// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; nothing sounds: a clip holds no samples, so a source is never still playing.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public float time { get { return 0f; } }
		public bool isPlaying { get { return false; } }

		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}
}
