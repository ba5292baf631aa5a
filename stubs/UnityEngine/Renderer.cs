// Stand-in for the Unity engine: Renderer, what makes an object visible (its materials and bounds).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		int _instancedFor;	// instance id of the renderer these materials were copied for (a clone makes its own copies)

		public bool enabled { get; set; } = true;

		// Like Unity, reading material(s) first gives this renderer its own copies of the shared ones; a renderer with none gets a blank one.
		public Material material
		{
			get { return materials[0]; }
			set { Own(); if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
		}

		public Material[] materials
		{
			get
			{
				Own();
				if (_materials.Length == 0) _materials = new[] { new Material(Shader.Find("Diffuse")) };
				return (Material[])_materials.Clone();
			}
			set { _materials = (Material[])value.Clone(); _instancedFor = GetInstanceID(); }
		}

		// A unit mesh at the transform: centred on its position, sized by its world scale.
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		void Own()
		{
			if (_instancedFor == GetInstanceID()) return;
			_materials = Array.ConvertAll(_materials, m => m == null ? null : new Material(m));
			_instancedFor = GetInstanceID();
		}
	}
}
