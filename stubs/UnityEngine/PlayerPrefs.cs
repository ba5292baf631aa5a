// Stand-in for the Unity engine: PlayerPrefs, the saved settings, kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Prefs = new Dictionary<string, object>();

		public static bool HasKey(string key) { return s_Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Prefs.Remove(key); }
		public static void DeleteAll() { s_Prefs.Clear(); }
		public static void Save() { }	// nothing to flush: the prefs live in memory

		public static void SetInt(string key, int value) { s_Prefs[key] = value; }
		public static void SetFloat(string key, float value) { s_Prefs[key] = value; }
		public static void SetString(string key, string value) { s_Prefs[key] = value; }

		// A key of another kind reads as the default, as in Unity.
		public static int GetInt(string key, int defaultValue = 0) { object v; return s_Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return s_Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return s_Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}
}
