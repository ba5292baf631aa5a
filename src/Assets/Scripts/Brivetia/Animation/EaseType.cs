namespace Brivetia.Animation
{
	/// <summary>
	/// The easing equation a tween follows (see Easing).
	/// </summary>
	public enum EaseType
	{
		Linear,
		OutExpo
	}
}
