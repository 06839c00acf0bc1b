// Stand-in for the Unity engine (UnityEngine): assets and Resources.Load. Text assets are read
// from files under the Resources root; art is a blank placeholder of the asked type named by its
// path (64 x 64, or the size the start registered for it); a prefab path gives the placeholder
// object that the start registered for it. Asset bundles in a plain form (a zip of named entries).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 64, height = 64;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void SetPixel(int x, int y, Color c) { }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader; color = source.color; name = source.name;
			props = new Dictionary<string, object>(source.props);
		}
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		object Get(string key, object fallback) { object v; return props.TryGetValue(key, out v) ? v : fallback; }
		public void SetTexture(string name, Texture t) { props[name] = t; }
		public Texture GetTexture(string name) { return (Texture)Get(name, null); }
		public void SetTextureOffset(string name, Vector2 v) { props[name + "#offset"] = v; }
		public Vector2 GetTextureOffset(string name) { return (Vector2)Get(name + "#offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 v) { props[name + "#scale"] = v; }
		public Vector2 GetTextureScale(string name) { return (Vector2)Get(name + "#scale", Vector2.one); }
		public void SetColor(string name, Color c) { if (name == "_Color") color = c; props[name] = c; }
		public Color GetColor(string name) { return name == "_Color" ? color : (Color)Get(name, Color.white); }
	}

	public class Font : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		// The folder the text assets are read from; the start or a test sets it.
		public static string root = "Resources";
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		public static List<string> loaded = new List<string>();
		// The blank placeholders' sizes for the few art paths whose size the layout depends on (the
		// start registers them); other textures are 64 x 64.
		public static Dictionary<string, Vector2> sizes = new Dictionary<string, Vector2>();
		internal static void ClearCache() { cache.Clear(); loaded.Clear(); }

		static string FindFile(string path)
		{
			string full = Path.Combine(root, path);
			if (File.Exists(full)) return full;
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(full);
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
		}

		static Type Guess(string path)
		{
			string[] parts = path.ToLowerInvariant().Split('/');
			if (parts.Contains("materials")) return typeof(Material);
			if (parts.Contains("texture") || parts.Contains("textures")) return typeof(Texture2D);
			switch (parts[0])
			{
				case "guis": case "tex": return typeof(Texture2D);
				case "shaders": return typeof(Shader);
				case "anim": return typeof(AnimationClip);
				case "font": return typeof(Font);
				case "sound": case "sounds": case "bgm": case "se": return typeof(AudioClip);
				case "data": return typeof(TextAsset);
				default: return typeof(GameObject);
			}
		}

		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + (type == null ? "" : type.Name);
			Object o;
			if (cache.TryGetValue(key, out o) && o) return o;
			loaded.Add(path);
			o = Make(path, type);
			if (o != null) cache[key] = o;
			return o;
		}

		static Object Make(string path, Type type)
		{
			string file = FindFile(path);
			if (file != null && (type == null || type == typeof(TextAsset) || type == typeof(Object)))
			{
				byte[] data = File.ReadAllBytes(file);
				return new TextAsset { name = Path.GetFileName(path), text = Encoding.UTF8.GetString(data), bytes = data };
			}
			if (type == null || type == typeof(Object))
			{
				GameObject registered = Runtime.BuildPrefab(path, true);
				if (registered != null) return registered;
				type = Guess(path);
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Runtime.BuildPrefab(path);
				if (go == null) go = Runtime.AsAsset(() => new GameObject(Path.GetFileName(path)));
				return type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			if (type == typeof(TextAsset)) return null;
			Object asset;
			Vector2 size;
			if (type == typeof(Texture) || type == typeof(Texture2D)) asset = sizes.TryGetValue(path, out size) ? new Texture2D((int)size.x, (int)size.y) : new Texture2D(64, 64);
			else if (type == typeof(Material)) asset = new Material((Shader)null);
			else asset = (Object)Activator.CreateInstance(type, true);
			asset.name = path;
			return asset;
		}

		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f => Load(path + "/" + Path.GetFileNameWithoutExtension(f), type)).Where(o => o != null).ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	// A plain form of the engine's bundles: a zip of named entries. An entry's extension gives what
	// Load makes of it: a TextAsset for text, a blank AudioClip for a sound (.ogg), and for a
	// prefab the start's placeholder at the path on its first line (an empty object if none), with
	// each further "Component.field=value" line set on it.
	public class AssetBundle : Object
	{
		Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
		public Object mainAsset;

		// The bundle in the bytes, or null when they are not one.
		internal static AssetBundle Read(byte[] data)
		{
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data)))
					foreach (ZipArchiveEntry e in zip.Entries)
						using (Stream s = e.Open())
						using (MemoryStream m = new MemoryStream()) { s.CopyTo(m); bundle.entries[e.Name] = m.ToArray(); }
			}
			catch (InvalidDataException) { return null; }
			return bundle;
		}

		public Object Load(string name)
		{
			string entry = entries.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k) == name);
			if (entry == null) return null;
			string text = Encoding.UTF8.GetString(entries[entry]);
			switch (Path.GetExtension(entry))
			{
				case ".prefab": return Runtime.AsAsset(() => Prefab(name, text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)));
				case ".ogg": return new AudioClip { name = name };
				default: return new TextAsset { name = name, text = text, bytes = entries[entry] };
			}
		}

		static GameObject Prefab(string name, string[] lines)
		{
			GameObject go = (lines.Length > 0 ? Runtime.BuildPrefab(lines[0]) : null) ?? new GameObject(name);
			foreach (string line in lines.Skip(1))
			{
				int dot = line.IndexOf('.'), eq = line.IndexOf('=');
				Type type = Runtime.FindType(line.Substring(0, dot));
				Component c = go.GetComponent(type) ?? go.AddComponent(type);
				FieldInfo f = type.GetField(line.Substring(dot + 1, eq - dot - 1));
				f.SetValue(c, Convert.ChangeType(line.Substring(eq + 1), f.FieldType, CultureInfo.InvariantCulture));
			}
			return go;
		}

		public void Unload(bool all) { entries.Clear(); }
	}
}
