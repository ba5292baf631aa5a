using UnityEngine;

namespace Brivetia.Utilities
{
	/// <summary>
	/// Where the screen's aspect ratio lies between the two common ones.
	/// </summary>
	public static class AspectRatioHelper
	{
		/// <summary>
		/// 0 at 16:9 (or wider), 1 at 4:3 (or narrower), linear in between.
		/// </summary>
		public static float aspectRatioProximity_16x9_4x3
		{
			get
			{
				float aspect = (float)Screen.width / Screen.height;
				return Mathf.Clamp((16f / 9f - aspect) / (16f / 9f - 4f / 3f), 0, 1);
			}
		}
	}
}
