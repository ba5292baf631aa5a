// Stand-in for the Unity engine: Material, a shader with its colour, float and texture properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		static readonly int ColorId = Shader.PropertyToID("_Color"), MainTexId = Shader.PropertyToID("_MainTex");

		readonly Dictionary<int, Color> _colors;
		readonly Dictionary<int, float> _floats;
		readonly Dictionary<int, Texture> _textures;

		public Material(Shader shader)
		{
			this.shader = shader;
			_colors = new Dictionary<int, Color>();
			_floats = new Dictionary<int, float>();
			_textures = new Dictionary<int, Texture>();
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			_colors = new Dictionary<int, Color>(source._colors);
			_floats = new Dictionary<int, float>(source._floats);
			_textures = new Dictionary<int, Texture>(source._textures);
		}

		public Shader shader { get; set; }

		public Color color { get { return GetColor(ColorId); } set { SetColor(ColorId, value); } }

		public Texture mainTexture
		{
			get { Texture t; _textures.TryGetValue(MainTexId, out t); return t; }
			set { _textures[MainTexId] = value; }
		}

		public void SetColor(string propertyName, Color color) { SetColor(Shader.PropertyToID(propertyName), color); }
		public void SetColor(int nameID, Color color) { _colors[nameID] = color; }

		// An unset colour reads white, the usual shader default.
		public Color GetColor(string propertyName) { return GetColor(Shader.PropertyToID(propertyName)); }
		public Color GetColor(int nameID) { Color c; return _colors.TryGetValue(nameID, out c) ? c : Color.white; }

		/// <summary>
		/// Only the id overloads exist in this stub; Unity's SetFloat and GetFloat also take the
		/// property name, as SetColor and GetColor do here.
		/// </summary>
		public void SetFloat(int nameID, float value) { _floats[nameID] = value; }
		public float GetFloat(int nameID) { float f; _floats.TryGetValue(nameID, out f); return f; }
	}
}
