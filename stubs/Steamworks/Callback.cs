// Stand-in for Steamworks.NET: Callback<T>, a delegate registered for one callback struct type (kept for the run).
namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func)
		{
			SteamAPI.handlers.Add(c => { if (c is T) func((T)c); });
			return new Callback<T>();
		}
	}
}
