// Stand-in for UnityEngine's render parts: Renderer, Material, textures, lights, projectors, TextMesh (state only, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	// A material keeps its shader properties by name; color is "_Color".
	public class Material : Object
	{
		/// <summary>
		/// Reads of a property never set give white for "_Color" and clear for any other color
		/// here. Unity reads the shader's default instead.
		/// </summary>
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Material source)
		{
			name = source.name;
			values = new Dictionary<string, object>(source.values);
		}
		public Material() { }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string property, Color value) { values[property] = value; }
		public Color GetColor(string property)
		{
			object v;
			if (values.TryGetValue(property, out v)) return (Color)v;
			return property == "_Color" ? Color.white : Color.clear;
		}
		public void SetFloat(string property, float value) { values[property] = value; }
		public float GetFloat(string property)
		{
			object v;
			return values.TryGetValue(property, out v) ? (float)v : 0f;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool instanced;

		// As in Unity, reading .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); instanced = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
		public Material[] materials
		{
			// This always holds exactly one material here. Unity gives one entry for each material
			// slot of the renderer.
			get { return new Material[] { material }; }
		}
		internal override bool isEnabled { get { return enabled; } }

		// The world box of the object: its position and its scale.
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		public int width, height;
	}

	// A pixel array, blank (clear) unless set; reads answer from it.
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
	}

	public class RenderTexture : Texture { }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public Texture cookie;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = Color.black;
	}

	public class Projector : Behaviour { }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
