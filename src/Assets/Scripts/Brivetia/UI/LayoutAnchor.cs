namespace Brivetia.UI
{
	/// <summary>
	/// The nine screen anchors of LayoutHelper; the values index its anchor point array.
	/// </summary>
	public enum LayoutAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}
}
