// Stand-in for UnityEngine's render parts: Renderer, Material, textures, TextMesh (state only, nothing is drawn).
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
		public Material() { }

		public Color GetColor(string property) { return color; }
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
			get { return new Material[] { material }; }
		}
		internal override bool isEnabled { get { return enabled; } }
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture { }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
	}
}
