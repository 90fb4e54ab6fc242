// The blank art of a scene: each field of a component that its builder leaves empty and whose type is the
// engine's (an object, a text, a sound, a texture...) gets a blank one named after the field (a child of the
// component's object); a field named "...Prefab" gets a template. The game's own parts are set by the builders.
using System;
using System.Reflection;
using UnityEngine;

static class Placeholders
{
	public static readonly Material blank = new Material();

	// Arrays get the number of parts that `counts` gives them ("hpSlots", 20, ...), else stay empty.
	public static void Fill(Component c, params object[] counts)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
		{
			object v = f.GetValue(c);
			if (f.FieldType.IsArray)
			{
				int i = Array.IndexOf(counts, f.Name);
				if (i < 0 || ((Array)v).Length > 0) continue;
				Array a = Array.CreateInstance(f.FieldType.GetElementType(), (int)counts[i + 1]);
				for (int k = 0; k < a.Length; k++) a.SetValue(Make(f.FieldType.GetElementType(), f.Name + k, c.transform), k);
				f.SetValue(c, a);
			}
			else if (!(v is UnityEngine.Object) || !(UnityEngine.Object)v)
			{
				object made = Make(f.FieldType, f.Name, c.transform);
				if (made != null) f.SetValue(c, made);
			}
		}
	}

	static object Make(Type t, string name, Transform parent)
	{
		if (t == typeof(AudioClip)) return new AudioClip();
		if (t == typeof(Texture2D)) return new Texture2D(256, 256);
		if (t == typeof(Material)) return blank;
		if (t != typeof(GameObject) && t != typeof(Transform) && (!typeof(Component).IsAssignableFrom(t) || t.Namespace != "UnityEngine")) return null;
		GameObject go = Part(name, parent, name.EndsWith("Prefab") || name.EndsWith("prefab"));
		if (t == typeof(TextMesh)) go.AddComponent<TextMesh>();
		else if (t == typeof(AudioSource)) go.AddComponent<AudioSource>().clip = new AudioClip();
		else if (t != typeof(GameObject) && t != typeof(Transform) && !typeof(Renderer).IsAssignableFrom(t)) go.AddComponent(t);
		return t == typeof(GameObject) ? (object)go : t == typeof(Transform) ? (object)go.transform : go.GetComponent(t);
	}

	// A blank visible part: a renderer with the blank material, so that colours and fades have something to set.
	public static GameObject Part(string name, Transform parent, bool prefab = false)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>().sharedMaterial = blank;
		if (prefab) go.isPrefab = true;
		else if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}
}
