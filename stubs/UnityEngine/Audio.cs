// Stand-in for UnityEngine.AudioSource: no sound; a clip counts as playing for its length in real time, or until stopped when looping.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		[System.NonSerialized] float m_PlayingUntil = -1f;
		[System.NonSerialized] float m_OneShotUntil = -1f;

		public bool isPlaying {
			get {
				float now = Time.unscaledTime;
				return m_PlayingUntil >= 0f && (loop || now < m_PlayingUntil) || now < m_OneShotUntil;
			}
		}

		public void Play() { m_PlayingUntil = clip == null ? -1f : Time.unscaledTime + clip.length; }
		public void Stop() { m_PlayingUntil = -1f; m_OneShotUntil = -1f; }
		public void PlayOneShot(AudioClip clip) { m_OneShotUntil = Mathf.Max(m_OneShotUntil, Time.unscaledTime + clip.length); }
	}
}
