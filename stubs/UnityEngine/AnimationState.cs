// Stand-in for the Unity engine: AnimationState, one clip of an Animation; its time runs lazily from Time.time.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		float _time, _at, _speed = 1f;	// the state's time was _time at Time.time == _at (a queued state starts at a later _at)
		bool _playing;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public float length { get { return clip.length; } }

		public float speed
		{
			get { return _speed; }
			set { Settle(); _speed = value; }
		}

		public float time
		{
			get { Settle(); return _time; }
			set { Settle(); _time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal bool playing { get { Settle(); return _playing; } }

		// When a playing state will end (playing forward to its length, or backward to 0).
		internal float endsAt
		{
			get
			{
				if (!playing) return Time.time;
				float left = _speed > 0f ? (length - _time) / _speed : _speed < 0f ? _time / -_speed : float.PositiveInfinity;
				return Mathf.Max(_at, Time.time) + left;
			}
		}

		internal void Play(float startAt)
		{
			Settle();
			_playing = true;
			_at = Mathf.Max(startAt, Time.time);
		}

		// Stopping rewinds, as in Unity.
		internal void Stop()
		{
			_playing = false;
			_time = 0f;
			_at = Time.time;
		}

		// Moves _time up to now; a clip played once stops and rewinds at its end (Unity's default wrap mode).
		void Settle()
		{
			float now = Time.time;
			if (now < _at) return;
			if (_playing)
			{
				_time += (now - _at) * _speed;
				if (_speed > 0f ? _time >= length : _speed < 0f && _time <= 0f)
				{
					_playing = false;
					_time = 0f;
				}
			}
			_at = now;
		}
	}
}
