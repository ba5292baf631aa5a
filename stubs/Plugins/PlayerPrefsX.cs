// Stand-in for PlayerPrefsX (the community "ArrayPrefs2" script): bools and string arrays stored in PlayerPrefs.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
		return true;
	}

	public static bool GetBool(string name) { return PlayerPrefs.GetInt(name) == 1; }

	public static bool GetBool(string name, bool defaultValue) { return PlayerPrefs.HasKey(name) ? GetBool(name) : defaultValue; }

	// Stored as one string: each entry as its length, ':' and its text.
	public static bool SetStringArray(string key, string[] stringArray)
	{
		var data = new StringBuilder();
		foreach (string s in stringArray)
		{
			if (s == null) { Debug.LogError("Can't save null entries in the string array when setting " + key); return false; }
			// No 255-character limit here, unlike ArrayPrefs2, which rejects longer entries.
			data.Append(s.Length).Append(':').Append(s);
		}
		PlayerPrefs.SetString(key, data.ToString());
		return true;
	}

	public static string[] GetStringArray(string key)
	{
		var list = new List<string>();
		string data = PlayerPrefs.GetString(key);
		for (int i = 0; i < data.Length; )
		{
			int colon = data.IndexOf(':', i);
			int length = int.Parse(data.Substring(i, colon - i));
			list.Add(data.Substring(colon + 1, length));
			i = colon + 1 + length;
		}
		return list.ToArray();
	}
}
