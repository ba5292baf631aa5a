// Stand-in for the Unity engine: Animator, the state-machine animator; it keeps the parameters and the state asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

		// Host side: the state last asked for with Play (there is no state machine to move on from it).
		public string playedState { get; private set; }

		public void Play(string stateName) { playedState = stateName; }

		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public void SetInteger(string name, int value) { _parameters[name] = value; }

		// A trigger stays set: no transition consumes it here. GetBool reads it, as in Unity.
		public void SetTrigger(string name) { _parameters[name] = true; }

		public bool GetBool(string name) { object v; return _parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public int GetInteger(string name) { object v; return _parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
	}
}
