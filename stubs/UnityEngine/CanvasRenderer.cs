// Stand-in for the Unity engine: CanvasRenderer, the colour a uGUI graphic is drawn with; a cross-fade runs lazily from the clock.
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
		Color _from = Color.white, _to = Color.white;
		float _start, _duration;	// a fade from _from to _to over _duration seconds from _start
		bool _realtime;	// the fade runs on Time.realtimeSinceStartup instead of Time.time

		public Color GetColor()
		{
			if (_duration <= 0f) return _to;
			float now = _realtime ? Time.realtimeSinceStartup : Time.time;
			return Color.Lerp(_from, _to, Mathf.Clamp((now - _start) / _duration, 0f, 1f));
		}

		// Setting the colour ends a running fade.
		public void SetColor(Color color)
		{
			_from = _to = color;
			_duration = 0f;
		}

		public void SetAlpha(float alpha)
		{
			Color c = GetColor();
			c.a = alpha;
			SetColor(c);
		}

		internal void FadeTo(Color target, float duration, bool ignoreTimeScale)
		{
			_from = GetColor();
			_to = target;
			_realtime = ignoreTimeScale;
			_start = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
			_duration = duration;
		}
	}
}
