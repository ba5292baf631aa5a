// Stand-in for Steamworks.NET: SteamAPI, its callback queue (delivered by RunCallbacks) and the stand-in's settings.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		// Settings of the stand-in (there is no Steam client): the running app and the signed-in user.
		public static uint AppId;
		public static ulong SteamId;
		public static string PersonaName = "";

		static readonly Queue<Action> pending = new Queue<Action>();
		internal static readonly List<Action<object>> handlers = new List<Action<object>>();

		// Delivers what was queued before this call to the Callback<T>.Create delegates of its type.
		public static void RunCallbacks()
		{
			for (int n = pending.Count; n > 0 && pending.Count > 0; n--) pending.Dequeue()();
		}

		internal static void Post(Action answer) { pending.Enqueue(answer); }

		internal static void Dispatch(object callback)
		{
			foreach (Action<object> handler in handlers.ToArray()) handler(callback);
		}

		// Host side: a fresh run (Host.Reset calls it): no Steam, no settings, no callbacks, empty stats store.
		public static void Reset()
		{
			AppId = 0;
			SteamId = 0;
			PersonaName = "";
			pending.Clear();
			handlers.Clear();
			SteamUserStats.Clear();
			SteamManager.Initialized = false;
		}
	}
}
