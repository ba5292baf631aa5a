// Stand-in for the Unity engine: what Instantiate does (copies a hierarchy's components and serialised fields, references pointed at the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies an object the way Instantiate does. For a GameObject, or a Component's object, the
	/// whole hierarchy is rebuilt with new component instances first. Only then are the components'
	/// fields copied, so references into the hierarchy can point at the copies. Any other object is
	/// copied alone. MakingAssets holds back messages until every field is set, and Refresh on the
	/// copy then works them out. Engine types copy all their own fields, while project types copy
	/// only public or SerializeField fields of serialisable types.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly Engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) return CloneObject(original);

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool assets = Host.MakingAssets;
			Host.MakingAssets = true;	// no messages until the whole copy is made
			GameObject copy;
			try { copy = CopyTree(go.transform, null, map).gameObject; }
			finally { Host.MakingAssets = assets; }
			copy.name = go.name + "(Clone)";
			copy.transform.localPosition = position ?? go.transform.position;
			copy.transform.localRotation = rotation ?? go.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			foreach (object o in map.Values) if (o is GameObject) ((GameObject)o).isAsset = assets;
			copy.Refresh();
			return (Object)map[original];
		}

		static Transform CopyTree(Transform src, Transform parent, Dictionary<object, object> map)
		{
			GameObject s = src.gameObject, g = new GameObject(s.name, true);
			map[s] = g;
			g.tag = s.tag;
			g.layer = s.layer;
			foreach (Component c in s.components)
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			if (!s.activeSelf) g.SetActive(false);
			Transform t = g.transform;
			t.localPosition = src.localPosition;
			t.localRotation = src.localRotation;
			t.localScale = src.localScale;
			t.parent_ = parent;
			if ((object)parent != null) parent.children.Add(t);
			foreach (Transform child in src.children) CopyTree(child, t, map);
			return t;
		}

		// Other objects: a ScriptableObject gets its serialised fields, an engine object (a Material...) its copy.
		static Object CloneObject(Object original)
		{
			Type type = original.GetType();
			Object copy;
			if (type.Assembly == Engine)
			{
				ConstructorInfo copier = type.GetConstructor(new[] { type });
				copy = copier != null ? (Object)copier.Invoke(new object[] { original }) : (Object)Activator.CreateInstance(type, true);
				if (copier == null) CopyFields(original, copy, type, null, 0);
			}
			else
			{
				copy = (Object)Activator.CreateInstance(type, true);
				CopyFields(original, copy, type, null, 0);
			}
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject) ScriptableObject.Created(copy);
			return copy;
		}

		// Project classes: fields Unity serialises. Engine classes: all their own fields (not those of Object, Component, Behaviour,
		// MonoBehaviour or Transform, which the engine keeps itself; but a Behaviour's enabled flag is copied).
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject)) break;
				if (t == typeof(Behaviour)) { ((Behaviour)dst).enabled = ((Behaviour)src).enabled; break; }
				bool engine = t.Assembly == Engine;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsLiteral) continue;
					if (!engine && !Serialised(f)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), engine, map, depth));
				}
			}
		}

		static bool Serialised(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			Type t = f.FieldType;
			Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (t.IsArray && t.GetArrayRank() != 1) return false;
			return SerialisedType(e ?? t) && (e == null || !(e.IsArray || e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)));
		}

		static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

		static bool SerialisedType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Assembly == Engine || Marked(t);
			return Marked(t) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray;
		}

		// A reference into the copied hierarchy points at its copy; arrays and lists get new containers;
		// a [Serializable] plain class of the project is copied deeply.
		static object Copy(object value, bool engine, Dictionary<object, object> map, int depth)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map != null && map.TryGetValue(value, out mapped) ? mapped : value;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), engine, map, depth), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value) list.Add(Copy(o, engine, map, depth));
				return list;
			}
			if (Marked(t) && !(value is Delegate) && depth < 8)
			{
				object copy = t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, copy, t, map, depth + 1);
				return copy;
			}
			return value;
		}
	}
}
