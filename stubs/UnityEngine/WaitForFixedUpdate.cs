// Stand-in for the Unity engine: WaitForFixedUpdate, resumes a coroutine after the next FixedUpdate.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
