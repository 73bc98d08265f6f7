// Stand-in for the Unity engine: AudioSource, AudioListener, AudioRolloffMode. Plain: no sound is
// heard; a source plays from Play until its clip's length has passed on the simulated clock
// (unscaled, as audio in Unity), or until Stop; a looping source plays until stopped.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float maxDistance = 500f;
		public float spatialBlend;

		// When the clip started, on Time.realtimeSinceStartup; below zero while stopped.
		float startedAt = -1f;
		AudioClip playing;

		public bool isPlaying
		{
			get
			{
				if (startedAt < 0f || playing != clip || clip == null || !isActiveAndEnabled)
					return false;
				return loop || Time.realtimeSinceStartup - startedAt < clip.length;
			}
		}

		// As in Unity, a disabled source or one on an inactive object does not play.
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled)
				return;
			playing = clip;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			startedAt = -1f;
			playing = null;
		}

		// Sent by the frame loop when the source or its object turns on or off.
		void OnEnable()
		{
			if (playOnAwake)
				Play();
		}

		void OnDisable()
		{
			Stop();
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
