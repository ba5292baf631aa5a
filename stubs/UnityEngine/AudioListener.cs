// Stand-in for the Unity engine: AudioListener, the ears of the scene, with the master volume.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
