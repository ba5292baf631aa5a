// Stand-in for the Unity engine: Animation, the legacy animation player; poses are not modelled, only what plays and when.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		List<AnimationState> _states = new List<AnimationState>();
		int _owner;	// instance id the states belong to: a clone gets fresh states for the same clips
		AnimationClip _clip;

		// The default clip (the first one added).
		public AnimationClip clip { get { return _clip; } }

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public bool isPlaying { get { return States.Exists(s => s.playing); } }

		// Host side (as in Unity): adds a clip under a name; the first clip added becomes the default clip.
		public void AddClip(AnimationClip clip, string newName)
		{
			States.RemoveAll(s => s.name == newName);
			States.Add(new AnimationState(clip, newName));
			if (_clip == null) _clip = clip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s == null ? null : s.clip;
		}

		// Plays from the state's current time and stops the others.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in States) if (s != state) s.Stop();
			state.Play(Time.time);
			return true;
		}

		// No blending here: the others stop at once.
		public void CrossFade(string animation) { Play(animation); }

		// Starts when every other playing state has ended.
		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return null;
			float start = Time.time;
			foreach (AnimationState s in States) if (s != state && s.playing) start = Mathf.Max(start, s.endsAt);
			state.Play(start);
			return state;
		}

		// Applies the current pose in Unity; there are no poses here.
		public void Sample() { }

		public void Stop() { foreach (AnimationState s in States) s.Stop(); }

		List<AnimationState> States
		{
			get
			{
				if (_owner != GetInstanceID())
				{
					_states = _states.ConvertAll(s => new AnimationState(s.clip, s.name));
					_owner = GetInstanceID();
				}
				return _states;
			}
		}
	}
}
