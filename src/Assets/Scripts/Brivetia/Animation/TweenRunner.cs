/*
 * Holds the running tweens that Add stamps with a start time on game or real time. Each Update
 * eases every tween from its start vector to its target and passes the value to its update
 * callback. Once elapsed time reaches the duration it delivers the exact target, removes the tween
 * and then calls complete. Remove drops every tween with the given id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brivetia.Animation
{
	/// <summary>
	/// Hidden behaviour that advances the Tweener's tweens once a frame.
	/// </summary>
	internal class TweenRunner : MonoBehaviour
	{
		private class ActiveTween
		{
			public int id;
			public Vector3 from, to;
			public Tweener.TweenUpdateDelegate update;
			public Tweener.TweenCompleteDelegate complete;
			public float duration, startTime;
			public Easing.FloatEaseDelegate ease;
			public bool realTime;
			public object data;
		}

		private List<ActiveTween> tweens = new List<ActiveTween>();

		internal void Add(int id, Vector3 from, Vector3 to, Tweener.TweenUpdateDelegate update, float duration, Easing.FloatEaseDelegate ease,
			Tweener.TweenCompleteDelegate complete, bool realTime, object data)
		{
			tweens.Add(new ActiveTween
			{
				id = id, from = from, to = to, update = update, duration = duration, ease = ease,
				complete = complete, realTime = realTime, data = data, startTime = Now(realTime)
			});
		}

		internal void Remove(int id)
		{
			tweens.RemoveAll(tw => tw.id == id);
		}

		/// <summary>
		/// realtimeSinceStartup ignores Time.timeScale, so real-time tweens keep running while the
		/// game is paused.
		/// </summary>
		private static float Now(bool realTime)
		{
			return realTime ? Time.realtimeSinceStartup : Time.time;
		}

		void Update()
		{
			// Callbacks may start or stop tweens: walk a copy and skip the ones stopped meanwhile
			ActiveTween[] current = tweens.ToArray();
			for (int i = 0; i < current.Length; i++)
			{
				ActiveTween tw = current[i];
				if (!tweens.Contains(tw))
					continue;

				float t = Now(tw.realTime) - tw.startTime;
				// A zero duration counts as done on the first frame, delivering the target without
				// any easing division.
				bool done = t >= tw.duration;
				Vector3 value = done ? tw.to : Easing.VectorEase(tw.ease, tw.from, tw.to - tw.from, t, tw.duration);
				if (tw.update != null)
					tw.update(value, tw.data);

				if (done)
				{
					// Removed before complete runs, so a completion callback can start a new tween
					// with the same id and keep it.
					tweens.Remove(tw);
					if (tw.complete != null)
						tw.complete(tw.data);
				}
			}
		}
	}
}
