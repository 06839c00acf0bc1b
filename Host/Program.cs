// The start: does the engine's part for this game. It runs the game server and phone stand-ins,
// builds each scene the game loads (Scenes.cs), begins at before_title as the app does, feeds
// input and runs frames, and prints each scene load, log line and opened URL, and the draw list
// and the shown sprites of the frames asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const string Usage = @"usage: Host [--frames N] [--prefs FILE] [--show F,F,...]
            [--tap F:X,Y] [--drag F:X1,Y1:X2,Y2[:FRAMES]] [--key F:Escape] [--text F:TEXT]
            [--pause F:FRAMES] (the app in the background from frame F for FRAMES frames)
  coordinates are screen pixels (640 x 960) from the top left; F is a frame number from 0.";

	public static int Main(string[] args)
	{
		string prefs = null;
		int frames = 300;
		HashSet<int> show = new HashSet<int>();
		List<Action> feed = new List<Action>();
		Dictionary<int, bool> pauses = new Dictionary<int, bool>();
		for (int i = 0; i < args.Length; i++)
		{
			string a = args[i], v = i + 1 < args.Length ? args[i + 1] : null;
			if (v == null && a != "--help") { Console.Error.WriteLine(Usage); return 2; }
			switch (a)
			{
				case "--frames": frames = int.Parse(v); break;
				case "--prefs": prefs = v; break;
				case "--show": foreach (string f in v.Split(',')) show.Add(int.Parse(f)); break;
				case "--tap": { string[] p = v.Split(':'); int f = int.Parse(p[0]); Vector2 at = Point(p[1]); feed.Add(() => Input.Tap(f, at)); break; }
				case "--drag":
				{
					string[] p = v.Split(':'); int f = int.Parse(p[0]); Vector2 from = Point(p[1]), to = Point(p[2]);
					int n = p.Length > 3 ? int.Parse(p[3]) : 6;
					feed.Add(() => Input.Drag(f, from, to, n));
					break;
				}
				case "--key": { string[] p = v.Split(':'); int f = int.Parse(p[0]); KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), p[1]); feed.Add(() => Input.Press(f, k)); break; }
				case "--text": { int c = v.IndexOf(':'); int f = int.Parse(v.Substring(0, c)); string t = v.Substring(c + 1); feed.Add(() => Input.Type(f, t)); break; }
				case "--pause": { string[] p = v.Split(':'); int f = int.Parse(p[0]); pauses[f] = true; pauses[f + int.Parse(p[1])] = false; break; }
				default: Console.Error.WriteLine(Usage); return 2;
			}
			i++;
		}

		Stage stage = Stage.Start(prefs);
		foreach (Action f in feed) f();
		Runtime.LoadScene("before_title");
		for (int f = 0; f < frames; f++)
		{
			if (pauses.ContainsKey(f)) { Console.WriteLine(pauses[f] ? "[pause]" : "[resume]"); Runtime.Pause(pauses[f]); }
			Runtime.Frame();
			if (show.Contains(f))
			{
				Console.WriteLine("[frame " + f + "] scene " + Runtime.loadedScene + ", " + GUI.lastFrame.Count + " drawn");
				foreach (GUIDraw d in GUI.lastFrame) Console.WriteLine("  " + d);
				ShowSprites();
			}
			if (Runtime.quitRequested) { Console.WriteLine("[end] the game closed itself at frame " + f); break; }
		}
		stage.Stop();
		return 0;
	}

	// Each SpriteManager sprite that is shown: its owner (the SpriteManager's object), its texture
	// region in pixels, and its rect on the screen through the main camera, in the same pixels as
	// taps. Sprites hidden, of no size, off the screen or cut to one texture pixel (HideSprite) are
	// left out.
	static void ShowSprites()
	{
		Camera cam = Camera.main;
		if (cam == null) return;
		foreach (SpriteManager m in UnityEngine.Object.FindObjectsOfType(typeof(SpriteManager)))
			foreach (Sprite s in m.sprites)
			{
				Texture t = m.material == null ? null : m.material.mainTexture;
				if (s.hidden || t == null || s.uvDimensions.x * t.width <= 1f) continue;
				Vector3 a = cam.WorldToScreenPoint(s.client.transform.TransformPoint(s.offset - new Vector3(s.width, s.height) / 2f));
				Vector3 b = cam.WorldToScreenPoint(s.client.transform.TransformPoint(s.offset + new Vector3(s.width, s.height) / 2f));
				Rect r = Rect.MinMaxRect(Math.Min(a.x, b.x), Screen.height - Math.Max(a.y, b.y), Math.Max(a.x, b.x), Screen.height - Math.Min(a.y, b.y));
				if (a.z <= 0 || r.width < 1f || r.height < 1f || r.xMax <= 0 || r.yMax <= 0 || r.x >= Screen.width || r.y >= Screen.height) continue;
				Console.WriteLine(string.Format("  sprite  {0} ({1} {2:F0},{3:F0} {4:F0}x{5:F0}) @ {6:F0},{7:F0} {8:F0}x{9:F0}{10}", m.gameObject.name, t.name,
					s.lowerLeftUV.x * t.width, (1f - s.lowerLeftUV.y) * t.height, s.uvDimensions.x * t.width, s.uvDimensions.y * t.height,
					r.x, r.y, r.width, r.height, s.color.a < 1f ? string.Format(" a={0:F2}", s.color.a) : ""));
			}
	}

	// Screen pixels from the top left to Unity's screen coordinates (origin bottom-left).
	static Vector2 Point(string s)
	{
		string[] p = s.Split(',');
		return new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), Screen.height - float.Parse(p[1], CultureInfo.InvariantCulture));
	}
}
