// Stand-in for the Unity engine: SkinnedMeshRenderer, the renderer of a skinned (boned) mesh.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer { }
}
