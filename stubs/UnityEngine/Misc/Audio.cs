// Stand-in for Unity's AudioClip and AudioSource (UnityEngine): silent; a source plays its clip for
// the clip's length in game time (for ever when looping).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		int m_Samples;
		int m_Frequency;

		public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		bool m_Playing;
		float m_StartTime;

		public void Play()
		{
			m_Playing = clip != null;
			m_StartTime = Time.time;
		}

		public void Stop() => m_Playing = false;

		public bool isPlaying => m_Playing && clip != null && (loop || Time.time - m_StartTime < clip.length);
	}
}
