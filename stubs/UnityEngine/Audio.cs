// Stand-in for Unity's AudioSource and AudioClip: sources keep their clip, volume and loop flag; nothing is
// heard. A clip is named after its placeholder file and as long as it says.
namespace UnityEngine
{
	/// <summary>
	/// A sound asset (a placeholder: a name and a length).
	/// </summary>
	public class AudioClip : Object
	{
		/// Seconds, from the placeholder's WAV header (0 for anything else).
		public float length;
	}

	/// <summary>
	/// Plays clips on an object (silently).
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}
}
