// Stand-in for the Unity engine: AudioClip, a sound asset; hosts make one with its name and length in seconds.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Unity's AudioClip has no public constructor; there, AudioClip.Create makes clips.
		/// </summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}
}
