using UnityEngine;

namespace Brivetia.Animation
{
	/// <summary>
	/// Tweens that advance with the frames, run by a hidden TweenRunner made on first use.
	/// Every tween has an id (never -1) that StopTween takes.
	/// </summary>
	public static class Tweener
	{
		public delegate void TweenUpdateDelegate(Vector3 value, object data);
		public delegate void TweenCompleteDelegate(object data);

		private static TweenRunner _runner;
		/// <summary>
		/// Ids count up from 0, so -1 is free to mean no tween.
		/// </summary>
		private static int _nextId;

		private static TweenRunner runner
		{
			get
			{
				if (_runner == null)
				{
					GameObject g = new GameObject("Tweener");
					_runner = g.AddComponent<TweenRunner>();
					// Kept across scene loads, so running tweens carry on.
					Object.DontDestroyOnLoad(g);
				}
				return _runner;
			}
		}

		/// <summary>
		/// Tweens a vector from one value to another, calling update each frame with the eased value and complete at the end.
		/// With realTime the tween runs on real time, unaffected by Time.timeScale.
		/// </summary>
		/// <returns>The tween's id.</returns>
		public static int Tween(Vector3 from, Vector3 to, TweenUpdateDelegate update, float duration = 1f, EaseType easing = EaseType.Linear,
			TweenCompleteDelegate complete = null, bool realTime = false, object data = null)
		{
			int id = _nextId++;
			runner.Add(id, from, to, update, duration, GetEase(easing), complete, realTime, data);
			return id;
		}

		/// <summary>
		/// Fades the alpha of the renderers of target and its children to alpha, from their own alpha or from the given one.
		/// </summary>
		/// <returns>The tween's id.</returns>
		public static int Fade(GameObject target, float alpha, float duration = 1f, float? from = null, EaseType easing = EaseType.Linear,
			object data = null, TweenCompleteDelegate complete = null, bool realTime = false)
		{
			Renderer[] renderers = target.GetComponentsInChildren<Renderer>();
			float[] starts = new float[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
				starts[i] = from.HasValue ? from.Value : renderers[i].material.color.a;

			// The x of the value is the progress from 0 to 1. For example, start 1, target 0 and x
			// 0.25 give alpha 0.75.
			return Tween(Vector3.zero, Vector3.one, (value, d) =>
			{
				for (int i = 0; i < renderers.Length; i++)
					SetAlpha(renderers[i], starts[i] + (alpha - starts[i]) * value.x);
			}, duration, easing, complete, realTime, data);
		}

		/// <summary>
		/// Stops a tween without calling its complete. -1 (no tween) and finished tweens are ignored.
		/// </summary>
		public static void StopTween(int id)
		{
			// A null runner means no tween was ever made, so none is created just to stop one.
			if (id != -1 && _runner != null)
				_runner.Remove(id);
		}

		/// <summary>
		/// Sets the alpha of the renderers of target and its children at once.
		/// </summary>
		public static void SetAlpha(GameObject target, float alpha)
		{
			Renderer[] renderers = target.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
				SetAlpha(renderers[i], alpha);
		}

		private static void SetAlpha(Renderer renderer, float alpha)
		{
			if (renderer == null)
				return;
			// Reading renderer.material gives this renderer its own material instance, so others
			// sharing the material are not changed.
			Color c = renderer.material.color;
			c.a = alpha;
			renderer.material.color = c;
		}

		private static Easing.FloatEaseDelegate GetEase(EaseType easing)
		{
			// Only OutExpo has its own curve; every other type runs linear.
			return easing == EaseType.OutExpo ? (Easing.FloatEaseDelegate)Easing.easeOutExpo : Easing.linearTween;
		}
	}
}
