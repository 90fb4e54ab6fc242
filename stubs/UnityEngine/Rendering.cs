// Stand-in for UnityEngine's render parts: Renderer, Material, textures, TextMesh (state only, nothing is drawn).
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
		public Material() { }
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
		internal override bool isEnabled { get { return enabled; } }
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		public int width, height;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
	}
}
