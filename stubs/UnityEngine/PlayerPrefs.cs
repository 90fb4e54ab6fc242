// Stand-in for UnityEngine.PlayerPrefs: real, kept in one text file (one "key<TAB>type<TAB>value" a line).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		// Where the prefs are kept: $PLAYERPREFS, else PlayerPrefs.txt in the user's application data.
		public static string path
		{
			get { Values(); return file; }
			// Setting the path clears the values in memory and reloads them from that file;
			// Unity's PlayerPrefs has no such property.
			set
			{
				file = value;
				values.Clear();
				if (!File.Exists(file)) return;
				foreach (string line in File.ReadAllLines(file))
				{
					string[] p = line.Split('\t');
					if (p.Length < 3) continue;
					string v = Unescape(string.Join("\t", p, 2, p.Length - 2));
					if (p[1] == "int") values[p[0]] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (p[1] == "float") values[p[0]] = float.Parse(v, CultureInfo.InvariantCulture);
					else values[p[0]] = v;
				}
			}
		}

		static Dictionary<string, object> Values()
		{
			if (file == null)
			{
				string env = Environment.GetEnvironmentVariable("PLAYERPREFS");
				path = string.IsNullOrEmpty(env)
					? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WesternShooter", "PlayerPrefs.txt")
					: env;
			}
			return values;
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				sb.Append(kv.Key).Append('\t').Append(type).Append('\t')
					.Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
			}
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file)));
			File.WriteAllText(file, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\\\", "\\"); }

		static T Get<T>(string key, T fallback)
		{
			object v;
			return Values().TryGetValue(key, out v) && v is T ? (T)v : fallback;
		}
		/// <summary>
		/// Each set rewrites the whole file at once, unlike Unity, which keeps changes in memory
		/// until PlayerPrefs.Save or a normal quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values()[key] = value;
			Write();
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			if (Values().Remove(key)) Write();
		}
	}
}
