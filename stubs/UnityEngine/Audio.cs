// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: they hold their state
// (clip, loop, volume, playing); no sound.
namespace UnityEngine
{
	/// <summary>A clip's sound isn't here: its length is 0 s.</summary>
	public sealed partial class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed partial class AudioSource : Behaviour
	{
		internal bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		public void Play() { playing = clip != null; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { playing = false; }
	}

	public sealed partial class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}
}
