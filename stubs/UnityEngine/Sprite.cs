// Stand-in for the Unity engine: Sprite, a 2D image asset (hosts make one with new Sprite()).
namespace UnityEngine
{
	/// <summary>
	/// Unity's Sprite has no public constructor; this one has.
	/// </summary>
	public sealed class Sprite : Object { }
}
