// Stand-in for the Unity engine (UnityEngine): application, time, screen, saved preferences,
// logging and web requests. Time moves 1/30 s a frame so that runs repeat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen }

	public static class Application
	{
		/// <summary>
		/// Always reports Android in this stub, unlike Unity, which reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate = 30;
		public static string dataPath { get { return Path.GetFullPath("."); } }
		public static string persistentDataPath { get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-persistent")).FullName; } }
		public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "game-cache"); } }
		public static List<string> openedURLs = new List<string>();
		internal static void Reset() { openedURLs.Clear(); }
		public static void LoadLevel(string name) { Runtime.RequestScene(name); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { scene = name };
			Runtime.RequestScene(op);
			return op;
		}
		public static void Quit()
		{
			Runtime.Log("[quit] Application.Quit");
			Runtime.Quit();
		}
		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Runtime.Log("[url] " + url);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress only ever reads 0 or 1 here, whereas Unity reports partial progress while
		/// loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public static class Time
	{
		public const float step = 1f / 30f;
		static int frames;
		internal static float timeSinceLevelLoadStart;
		public static float timeScale = 1f;
		public static float time { get { return frames * step; } }
		public static float deltaTime { get { return step * timeScale; } }
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Follows the frame count rather than the wall clock, unlike Unity, where this is real
		/// time.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		public static float timeSinceLevelLoad { get { return time - timeSinceLevelLoadStart; } }
		public static int frameCount { get { return frames; } }
		internal static void Step() { frames++; }
		internal static void Reset() { frames = 0; timeScale = 1f; timeSinceLevelLoadStart = 0; }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	// Saved preferences: in memory; the start may load and save them to a file.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		public static string file;
		public static void SetInt(string key, int value) { values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		/// <summary>
		/// Writes only when LoadFrom has set a file, whereas Unity always persists the preferences.
		/// </summary>
		public static void Save() { if (file != null) SaveTo(file); }

		// One line a key: name, type letter (i, s), value; strings escaped.
		public static void LoadFrom(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Uri.UnescapeDataString(p[0]);
				if (p[1] == "i") values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
				else values[key] = Uri.UnescapeDataString(p[2]);
			}
		}
		public static void SaveTo(string path)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var kv in values.OrderBy(k => k.Key, StringComparer.Ordinal))
			{
				string type = kv.Value is int ? "i" : "s";
				string v = kv.Value is string ? Uri.EscapeDataString((string)kv.Value) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(type).Append('\t').Append(v).Append('\n');
			}
			File.WriteAllText(path, sb.ToString());
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Runtime.Log("[log] " + message); }
		public static void LogWarning(object message) { Runtime.Log("[warning] " + message); }
		public static void LogError(object message) { Runtime.Log("[error] " + message); }
		public static void LogException(Exception e) { Runtime.Log("[exception] " + e); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	public static class QualitySettings
	{
		public static int level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}
	public static class RenderSettings
	{
		public static Color ambientLight = Color.grey;
	}
	public static class iPhoneSettings
	{
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}

	// A web request through HttpClient (which honours HTTP_PROXY).
	public class WWW
	{
		static HttpClient client;
		Task task;
		public string url { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Blocks until the request ends and is always true, unlike Unity, which returns false
		/// while the request is still running.
		/// </summary>
		public bool isDone { get { task.Wait(); return true; } }
		public AssetBundle assetBundle { get { task.Wait(); return AssetBundle.Read(bytes); } }
		/// <summary>
		/// Always a new blank 64 by 64 texture whatever was downloaded, unlike Unity, which decodes
		/// the received image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(64, 64); } }
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (client == null) client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			task = url.StartsWith("file://") ? Task.Run(() => ReadFile(new Uri(url).LocalPath)) : Run(req);
		}
		void ReadFile(string path)
		{
			if (File.Exists(path)) { bytes = File.ReadAllBytes(path); text = Encoding.UTF8.GetString(bytes); }
			else { error = "Couldn't open file " + path; bytes = new byte[0]; text = ""; }
		}
		async Task Run(HttpRequestMessage req)
		{
			try
			{
				HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false);
				bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				text = Encoding.UTF8.GetString(bytes);
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
				bytes = new byte[0];
				text = "";
			}
		}
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
