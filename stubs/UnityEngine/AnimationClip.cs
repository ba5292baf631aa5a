// Stand-in for the Unity engine: AnimationClip, an animation asset; hosts make one with its name and length in seconds.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}
}
