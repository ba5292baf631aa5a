// Stand-in for the Unity engine: ScriptableObject, a project data asset that lives outside the scene.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		// Host side (as in Unity): makes one and sends it Awake and OnEnable.
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T so = (T)Activator.CreateInstance(typeof(T), true);
			Created(so);
			return so;
		}

		internal static void Created(Object so)
		{
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
		}
	}
}
