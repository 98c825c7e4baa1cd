// Stand-in for Unity's AudioClip and AudioSource: no sound device; a source plays its clip for
// clip.length / pitch seconds of game time (advanced by UnityHost.Frame), then stops unless it loops.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_length;

		public float length { get { return m_length; } }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake;
		bool m_playing, m_paused;
		float m_time;

		public bool isPlaying { get { return m_playing; } }

		// The playback position in seconds.
		public float time { get { return m_time; } set { m_time = value; } }

		// Playing from the start, or on from where Pause left it.
		public void Play()
		{
			if (!m_paused)
				m_time = 0f;
			m_paused = false;
			m_playing = clip != null;
		}

		public void Stop()
		{
			m_playing = m_paused = false;
			m_time = 0f;
		}

		public void Pause()
		{
			m_paused = m_playing;
			m_playing = false;
		}

		internal void advance(float dt)
		{
			if (!m_playing)
				return;
			if (clip == null) {
				m_playing = false;
				return;
			}
			m_time += dt * Mathf.Abs(pitch);
			if (m_time >= clip.length) {
				if (loop && clip.length > 0f)
					m_time %= clip.length;
				else
					Stop();
			}
		}
	}
}
