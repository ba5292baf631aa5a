// Stand-in for the Unity engine: Event, an IMGUI input event; the host queues them with Event.Enqueue.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Event
	{
		static readonly List<Event> s_Queue = new List<Event>();

		// The event OnGUI is answering (null outside OnGUI).
		public static Event current { get; set; }

		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }

		// In GUI pixels, origin top-left (Screen.height - Input.mousePosition.y).
		public Vector2 mousePosition { get; set; }

		// Host side: a MouseDown naming the button it clicks, by its text or GUI.SetNextControlName name
		// (GUILayout buttons have no rect to aim at). When set, mousePosition is not used.
		public string controlName { get; set; }

		// Host side: the next OnGUI pass answers this event (before its repaint).
		public static void Enqueue(Event e) { s_Queue.Add(e); }

		internal static List<Event> TakeQueued()
		{
			List<Event> events = new List<Event>(s_Queue);
			s_Queue.Clear();
			return events;
		}
	}
}
