// Stand-in for the Unity engine: MonoBehaviour, the base of scripts (their messages' state and their coroutines).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;	// Awake done, Start done, OnEnable sent (and not yet OnDisable)
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		// Scripts of live objects get messages: enabled ones get Update and friends.
		internal bool running { get { return onEnabled && !destroyed; } }

		// Sends Awake the first time the object is live, and OnEnable/OnDisable when "enabled and live" changes.
		internal void Refresh()
		{
			if (destroyed) return;
			bool live = m_GameObject.live;
			if (live && !awoken)
			{
				awoken = true;
				Messages.Send(this, "Awake");
				if (destroyed || !m_GameObject.live) return;
			}
			if (!live) StopAllCoroutines();	// a deactivated object's coroutines end; a disabled script's go on, as in Unity
			bool want = live && enabled;
			if (want == onEnabled) return;
			onEnabled = want;
			Messages.Send(this, want ? "OnEnable" : "OnDisable");
		}

		internal void EnsureStarted()
		{
			if (started || !running) return;
			started = true;
			Messages.Send(this, "Start");
		}

		// Runs the routine at once up to its first yield; it then goes on in the frame loop.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			Host.coroutines.Add(c);
			c.Resume();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}
	}
}
