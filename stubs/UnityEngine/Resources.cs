// Stand-in for the Unity engine: Resources, the assets (prefabs, data) a host registered under their Resources paths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();

		// Host side: an asset under a path like "Prefabs/Characters/Goats/Goat" (a later one replaces it).
		public static void Register(string path, Object asset)
		{
			path = Clean(path);
			s_Assets.RemoveAll(a => Same(a.Key, path));
			s_Assets.Add(new KeyValuePair<string, Object>(path, asset));
		}

		public static Object Load(string path) { return Load<Object>(path); }

		// A GameObject asset answers for its components.
		public static T Load<T>(string path) where T : Object
		{
			path = Clean(path);
			foreach (KeyValuePair<string, Object> a in s_Assets)
			{
				if (!Same(a.Key, path)) continue;
				T found = As<T>(a.Value);
				if (found != null) return found;
			}
			return null;
		}

		// Every asset in the folder and its sub-folders.
		public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Clean(path);
			List<T> found = new List<T>();
			foreach (KeyValuePair<string, Object> a in s_Assets)
			{
				if (folder.Length > 0 && !Same(a.Key, folder) && !a.Key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase)) continue;
				T asset = As<T>(a.Value);
				if (asset != null) found.Add(asset);
			}
			return found.ToArray();
		}

		internal static void Clear() { s_Assets.Clear(); }

		static T As<T>(Object asset) where T : Object
		{
			if (!asset) return null;
			if (asset is T) return (T)asset;
			GameObject go = asset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(typeof(T)) ? go.Get(typeof(T)) as T : null;
		}

		static string Clean(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }
		static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
	}
}
