// Stand-in for the Unity engine: ForceMode, how Rigidbody.AddForce applies a force.
namespace UnityEngine
{
	public enum ForceMode { VelocityChange = 2 }
}
