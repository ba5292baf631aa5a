// Stand-in for the Unity engine: Shader, found by name; shader property names map to stable ids.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

		Shader() { }

		// Every name answers: the same shader object for the same name (made again if a reset destroyed it).
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Found.TryGetValue(name, out s) || s == null)
				s_Found[name] = s = new Shader { name = name };
			return s;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
			return id;
		}
	}
}
