// Stand-in for the Unity engine: ParticleSystem; no particles, only whether it emits.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}
