// Stand-in for the Unity engine: GameObject, a named, tagged, layered holder of components in the scene or among the assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keepOnLoad;
		bool _active = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, false) { Attach(new Transform()); }
		public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }

		// bare: without a Transform (the cloner adds every component itself).
		internal GameObject(string name, bool bare)
		{
			this.name = name;
			isAsset = Host.MakingAssets;
			Host.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return components.Count > 0 ? components[0] as Transform : null; } }

		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { Transform p = transform.parent; return _active && ((object)p == null || p.gameObject.activeInHierarchy); }
		}

		// Live: in the scene, not destroyed and active in the hierarchy, so its scripts get messages.
		internal bool live { get { return !isAsset && !destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			Refresh();
		}

		// Works out OnEnable/OnDisable (and a first Awake) for the scripts of this object and its children.
		internal void Refresh()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) ((MonoBehaviour)c).Refresh();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) SwapToRectTransform();
				return transform;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (Get(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour) ((MonoBehaviour)c).Refresh();
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) Host.behaviours.Add((MonoBehaviour)c);
		}

		internal Component Get(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		// A UI graphic's object gets a RectTransform in place of its Transform, keeping its pose, parent and children.
		void SwapToRectTransform()
		{
			Transform old = transform;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = this;
			rt.localPosition = old.localPosition;
			rt.localRotation = old.localRotation;
			rt.localScale = old.localScale;
			rt.parent_ = old.parent_;
			if ((object)old.parent_ != null) old.parent_.children[old.parent_.children.IndexOf(old)] = rt;
			rt.children.AddRange(old.children);
			foreach (Transform child in rt.children) child.parent_ = rt;
			components[0] = rt;
			old.destroyed = true;
		}

		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

		// Unity 4 typed shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// Calls the named method on every script of this (active) object, enabled or not.
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy || destroyed) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, methodName, value);
		}

		// By name, or by a path of names ("a/b"; "/a/b" starts at a root), among the active scene objects.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && (object)t != null && t.gameObject.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 && (!name.StartsWith("/") || (object)t == null)) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Host.SceneObjects()) if (go.activeInHierarchy && go.tag == tag) found.Add(go);
			return found.ToArray();
		}
	}
}
