// Stand-in for the Unity engine: Component, a part of a GameObject (lookups of its siblings, children and parents).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>()
		{
			// A T that is neither a Component type nor an interface finds nothing here and gives
			// default, unlike Unity, which throws an ArgumentException.
			foreach (Component c in m_GameObject.components) if (c is T) return (T)(object)c;
			return default(T);
		}

		// Depth first through this object and its children, on active objects only.
		public T GetComponentInChildren<T>()
		{
			T[] all = Collect<T>(true);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return Collect<T>(false); }

		// This object and then its parents, on active objects only.
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		T[] Collect<T>(bool firstOnly)
		{
			List<T> found = new List<T>();
			Stack<Transform> todo = new Stack<Transform>();
			todo.Push(transform);
			while (todo.Count > 0 && !(firstOnly && found.Count > 0))
			{
				Transform t = todo.Pop();
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components) if (c is T) found.Add((T)(object)c);
				for (int i = t.children.Count - 1; i >= 0; i--) todo.Push(t.children[i]);
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }

		// Unity 4 typed shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
