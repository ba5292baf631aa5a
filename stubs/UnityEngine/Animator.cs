// Stand-in for the Unity engine: Animator, the state-machine animator; it keeps the parameters and the state asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		Dictionary<string, object> _values = new Dictionary<string, object>();
		int _owner;	// instance id the values belong to: a clone starts with none, as parameters are not copied in Unity

		// Host side: the state last asked for with Play (there is no state machine to move on from it).
		public string playedState { get; private set; }

		public void Play(string stateName) { playedState = stateName; }

		public void SetBool(string name, bool value) { Parameters[name] = value; }
		public void SetInteger(string name, int value) { Parameters[name] = value; }

		// A trigger stays set: no transition consumes it here. GetBool reads it, as in Unity.
		public void SetTrigger(string name) { Parameters[name] = true; }

		Dictionary<string, object> Parameters
		{
			get
			{
				if (_owner != GetInstanceID()) { _values = new Dictionary<string, object>(); _owner = GetInstanceID(); }
				return _values;
			}
		}

		public bool GetBool(string name) { object v; return Parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public int GetInteger(string name) { object v; return Parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
	}
}
