// Stand-in for the Unity engine: Coroutine, a script's routine run by the frame loop between its yields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour _owner;
		readonly IEnumerator _routine;
		readonly List<Coroutine> _waiters = new List<Coroutine>();	// coroutines that yielded this one
		object _wait;	// what the routine last yielded
		float _since;	// Time.time when it yielded
		int _frame;	// the frame it last ran in
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; _routine = routine; }

		// Runs the routine up to its next yield (a nested coroutine that is already over does not wait).
		internal void Resume()
		{
			_frame = Host.frameCount;
			while (!done)
			{
				bool more;
				try { more = _routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (done) return;
				if (!more) { Stop(); return; }
				_wait = _routine.Current;
				_since = Time.time;
				Coroutine nested = _wait as Coroutine;
				if (nested == null) return;
				if (!nested.done) { nested._waiters.Add(this); return; }
			}
		}

		internal void Stop()
		{
			if (done) return;
			done = true;
			_owner.coroutines.Remove(this);
			Host.coroutines.Remove(this);
			foreach (Coroutine w in _waiters) if (!w.done && w._owner.m_GameObject.live) w.Resume();
		}

		// Called once per pass of the frame loop: the fixed pass resumes WaitForFixedUpdate, the other pass the rest.
		internal void Step(bool fixedPass)
		{
			if (done) return;
			if (!_owner.m_GameObject.live || _owner.destroyed) { Stop(); return; }
			if (_wait is WaitForFixedUpdate) { if (fixedPass) Resume(); return; }
			if (fixedPass || _wait is Coroutine || _frame == Host.frameCount) return;
			WaitForSeconds w = _wait as WaitForSeconds;
			AsyncOperation op = _wait as AsyncOperation;
			if ((w == null || Time.time >= _since + w.seconds) && (op == null || op.isDone)) Resume();
		}
	}
}
