// Stand-in for Unity's legacy [RPC] attribute, which PUN classic (before the [PunRPC] rename) uses to mark RPC methods.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute
	{
	}
}
