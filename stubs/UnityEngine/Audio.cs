// Stand-in for UnityEngine's audio: AudioClip, AudioSource and AudioListener keep their state; nothing sounds.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		float end = -1f;

		public bool isPlaying { get { return end >= 0f && (loop || Time.time < end); } }
		float length { get { return clip != null ? clip.length : 0f; } }

		// The playback position in seconds; 0 when stopped.
		public float time
		{
			get
			{
				if (!isPlaying) return 0f;
				float t = Time.time - (end - length);
				return loop && length > 0f ? Mathf.Repeat(t, length) : t;
			}
			set { if (end >= 0f) end = Time.time - value + length; }
		}

		public void Play() { end = Time.time + (clip != null ? clip.length : 0f); }
		public void Stop() { end = -1f; }
		/// <summary>
		/// Does nothing here; Unity plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
