// Stand-in for the Unity engine: AudioSource, plays a clip; whether it still plays is worked out from Time.time.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool _played;
		float _playedAt, _from, _pending;	// Time.time at Play, the clip position it started from, and the position set while stopped

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;

		// Played, and looping or not yet at the end of the clip (pitch scales the playback speed).
		public bool isPlaying { get { return _played && clip != null && (loop || Position < clip.length); } }

		public float time
		{
			get
			{
				if (!isPlaying) return _played ? 0f : _pending;
				return loop && clip.length > 0f ? Position % clip.length : Position;
			}
			set
			{
				if (isPlaying) { _from = value; _playedAt = Time.time; }
				else _pending = value;
			}
		}

		public void Play()
		{
			_played = true;
			_from = _pending;
			_pending = 0f;
			_playedAt = Time.time;
		}

		public void Stop()
		{
			_played = false;
			_pending = 0f;
		}

		float Position { get { return _from + (Time.time - _playedAt) * Mathf.Abs(pitch); } }
	}
}
