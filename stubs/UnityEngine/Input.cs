// Stand-in for the Unity engine (UnityEngine): touches, mouse and keys, fed by the start or a
// test. A tap is a touch that begins (mouse down) on one frame and ends (mouse up) on the next;
// a drag moves over frames. Screen coordinates have their origin bottom-left, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unity also has the Stationary and Canceled phases, which this stub never reports.
	/// </summary>
	public enum TouchPhase { Began, Moved, Ended }
	public enum KeyCode { Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, End = 279, Menu = 319 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		class Step { public TouchPhase phase; public Vector2 pos; }
		static Dictionary<int, List<Step>> pointer = new Dictionary<int, List<Step>>();
		static Dictionary<int, List<KeyCode>> keys = new Dictionary<int, List<KeyCode>>();
		static Dictionary<int, string> texts = new Dictionary<int, string>();
		static Dictionary<int, int> fields = new Dictionary<int, int>();
		static int skip;
		static Step now;
		static Vector2 last;
		static List<KeyCode> keysNow = new List<KeyCode>();
		static string typed;

		internal static void Reset() { pointer.Clear(); keys.Clear(); texts.Clear(); fields.Clear(); now = null; keysNow.Clear(); typed = null; }

		static void Add(int frame, TouchPhase phase, Vector2 pos)
		{
			List<Step> l;
			if (!pointer.TryGetValue(frame, out l)) pointer[frame] = l = new List<Step>();
			l.Add(new Step { phase = phase, pos = pos });
		}
		// Feeding, in Unity's screen coordinates (origin bottom-left).
		public static void Tap(int frame, Vector2 pos) { Add(frame, TouchPhase.Began, pos); Add(frame + 1, TouchPhase.Ended, pos); }
		public static void Drag(int frame, Vector2 from, Vector2 to, int frames)
		{
			frames = Math.Max(frames, 2);
			Add(frame, TouchPhase.Began, from);
			for (int i = 1; i < frames; i++) Add(frame + i, TouchPhase.Moved, Vector2.Lerp(from, to, i / (float)(frames - 1)));
			Add(frame + frames, TouchPhase.Ended, to);
		}
		public static void Press(int frame, KeyCode key)
		{
			List<KeyCode> l;
			if (!keys.TryGetValue(frame, out l)) keys[frame] = l = new List<KeyCode>();
			l.Add(key);
		}
		// The field-th (from 0) TextField or TextArea drawn on that frame returns this text.
		public static void Type(int frame, string text, int field = 0) { texts[frame] = text; fields[frame] = field; }

		internal static void BeginFrame(int frame)
		{
			List<Step> l;
			now = pointer.TryGetValue(frame, out l) ? l[0] : null;
			if (now != null) pointer.Remove(frame);
			keysNow = keys.TryGetValue(frame, out keysNow) ? keysNow : new List<KeyCode>();
			keys.Remove(frame);
			if (!texts.TryGetValue(frame, out typed)) typed = null;
			texts.Remove(frame);
			fields.TryGetValue(frame, out skip);
			fields.Remove(frame);
		}
		internal static void EndFrame()
		{
			if (now != null) last = now.pos;
			now = null;
		}
		internal static bool HasPointerEvent { get { return now != null && (now.phase == TouchPhase.Began || now.phase == TouchPhase.Ended) || typed != null; } }
		internal static string TakeTypedText(bool inputPass)
		{
			if (inputPass != HasPointerEvent || typed != null && skip-- > 0) return null;
			string t = typed; typed = null;
			return t;
		}

		/// <summary>
		/// There is only ever one touch, with fingerId 0, and tapCount is always 1, while Unity
		/// counts quick repeated taps.
		/// </summary>
		static Touch Current { get { return new Touch { fingerId = 0, position = now.pos, deltaPosition = now.pos - last, deltaTime = Time.deltaTime, tapCount = 1, phase = now.phase }; } }
		public static int touchCount { get { return now == null ? 0 : 1; } }
		public static Touch[] touches { get { return now == null ? new Touch[0] : new[] { Current }; } }
		public static Touch GetTouch(int index) { if (now == null || index != 0) throw new ArgumentException("Index out of bounds."); return Current; }
		public static Vector3 mousePosition { get { Vector2 p = now != null ? now.pos : last; return new Vector3(p.x, p.y, 0); } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && now != null && now.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && now != null && now.phase == TouchPhase.Ended; }
		public static bool GetMouseButton(int button) { return button == 0 && now != null && now.phase != TouchPhase.Ended; }
		public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key); }
		/// <summary>
		/// A key fed with Press counts as both down and up on the same frame, while Unity reports
		/// GetKeyUp only on the later frame when the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return keysNow.Contains(key); }
	}
}
