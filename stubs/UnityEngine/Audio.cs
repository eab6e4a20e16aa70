// Stand-in for the Unity engine: audio sources and the mixer keep their state; no sound is made.
namespace UnityEngine
{
	/// <summary>isPlaying is true from Play or PlayDelayed until Stop or Pause (and again after UnPause).</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		bool paused;

		public void Play()
		{
			isPlaying = true;
			paused = false;
		}

		public void PlayDelayed(float delay) => Play();
		public void Stop() => isPlaying = paused = false;

		public void Pause()
		{
			paused = isPlaying;
			isPlaying = false;
		}

		public void UnPause()
		{
			isPlaying |= paused;
			paused = false;
		}
	}
}

namespace UnityEngine.Audio
{
	/// <summary>Keeps the values of its parameters.</summary>
	public class AudioMixer : Object
	{
		Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}
