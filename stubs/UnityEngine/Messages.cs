// Stand-in for the Unity engine: how the engine finds and calls a script's messages (Awake, Update, OnTriggerEnter...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		// The method of that name, any access level, declared on the type or a base, taking no parameter or one.
		static MethodInfo Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_Cache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == 1)) m = mi;
			return s_Cache[key] = m;
		}

		// Calls the message if the target has it; a message that is a coroutine (IEnumerator Start) is started as one.
		internal static void Send(Object target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return;
			object result = null;
			try { result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			MonoBehaviour mb = target as MonoBehaviour;
			if (result is IEnumerator && mb != null) mb.StartCoroutine((IEnumerator)result);
		}

		// Sends to every running (enabled, live) script, in the order they were added.
		internal static void SendAll(string name)
		{
			foreach (MonoBehaviour b in Host.behaviours.ToArray())
			{
				if (!b.running) continue;
				b.EnsureStarted();
				if (b.running) Send(b, name);
			}
		}
	}
}
