// Stand-in for the Unity engine: Graphic, a drawn uGUI element; its cross-fades move the CanvasRenderer's colour over time.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		// Unity requires one beside every Graphic; it is added when first asked for.
		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer cr = GetComponent<CanvasRenderer>();
				return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CrossFade(targetColor, duration, ignoreTimeScale, useAlpha, true);
		}

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			CrossFade(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
		}

		// As Unity: the channels not faded keep their current value; on an inactive object the fade ends at once.
		void CrossFade(Color target, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			CanvasRenderer cr = canvasRenderer;
			Color now = cr.GetColor();
			if (!useRGB) { target.r = now.r; target.g = now.g; target.b = now.b; }
			if (!useAlpha) target.a = now.a;
			cr.FadeTo(target, gameObject.activeInHierarchy ? duration : 0f, ignoreTimeScale);
		}
	}
}
