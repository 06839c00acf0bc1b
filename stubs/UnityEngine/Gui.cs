// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn: each
// frame's draw calls are recorded (texture name or text, with the rect on the screen after
// groups and GUI.matrix), and GUI.Button answers true when a tap is released inside its rect.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill }
	public enum FontStyle { Normal, Bold }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyle() { }
		public static GUIStyle none { get { return new GUIStyle(); } }
	}
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent() { }
		public static GUIContent none { get { return new GUIContent(); } }
	}

	// One thing drawn: kind (texture, label, button, box, text), what (texture name or text), where.
	public class GUIDraw
	{
		public string kind, what;
		public Rect screen;
		public float alpha;
		public string owner;
		public override string ToString()
		{
			return string.Format("{0,-7} {1} @ {2:F0},{3:F0} {4:F0}x{5:F0}{6}", kind, what, screen.x, screen.y, screen.width, screen.height, alpha < 1f ? string.Format(" a={0:F2}", alpha) : "");
		}
	}

	public static class GUI
	{
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true, changed;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static List<Vector2> groups = new List<Vector2>();
		static Dictionary<object, int> depths = new Dictionary<object, int>();
		static object current;
		internal static bool inputPass;
		static bool releaseUsed;
		// The control that the press began on (its behaviour and its place in that OnGUI): only it
		// answers the release, as Unity's hot control.
		static object hotOwner;
		static int hotControl = -1, control;
		public static List<GUIDraw> draws = new List<GUIDraw>();
		public static List<GUIDraw> lastFrame = new List<GUIDraw>();

		internal static void Reset() { draws.Clear(); lastFrame.Clear(); depths.Clear(); }
		internal static int DepthOf(object b) { int d; return depths.TryGetValue(b, out d) ? d : 0; }
		internal static void BeginPass(bool input)
		{
			inputPass = input; releaseUsed = false;
			if (input && Input.GetMouseButtonDown(0)) hotOwner = null;
			if (!input) draws = new List<GUIDraw>();
		}
		internal static void EndFrame() { lastFrame = draws; }
		internal static void Enter(object behaviour)
		{
			current = behaviour;
			control = 0;
			matrix = Matrix4x4.identity;
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			groups.Clear();
		}
		public static int depth
		{
			get { return current == null ? 0 : DepthOf(current); }
			set { if (current != null) depths[current] = value; }
		}

		internal static Vector2 Offset { get { return groups.Count == 0 ? Vector2.zero : groups[groups.Count - 1]; } }
		internal static Rect ToScreen(Rect r)
		{
			Vector2 o = Offset;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + o.x, r.y + o.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + o.x + r.width, r.y + o.y + r.height, 0));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}
		static void Record(string kind, string what, Rect r)
		{
			if (inputPass) return;
			draws.Add(new GUIDraw { kind = kind, what = what, screen = ToScreen(r), alpha = color.a, owner = current == null ? "" : current.GetType().Name });
		}
		static string NameOf(Texture t) { return t == null ? "(none)" : t.name; }
		static string NameOf(GUIContent c) { return c == null ? "" : c.image != null ? NameOf(c.image) + (string.IsNullOrEmpty(c.text) ? "" : " \"" + c.text + "\"") : "\"" + c.text + "\""; }

		// True once a frame, for the control that the press began on when the tap is released in it.
		static bool Released(Rect r)
		{
			if (!inputPass) return false;
			int id = control++;
			if (releaseUsed || !enabled) return false;
			Vector3 m = Input.mousePosition;
			if (!ToScreen(r).Contains(new Vector2(m.x, Screen.height - m.y))) return false;
			if (Input.GetMouseButtonDown(0)) { hotOwner = current; hotControl = id; releaseUsed = true; return false; }
			if (!Input.GetMouseButtonUp(0) || hotOwner != current || hotControl != id) return false;
			releaseUsed = true;
			return true;
		}

		public static void BeginGroup(Rect r) { groups.Add(Offset + new Vector2(r.x, r.y)); }
		public static void EndGroup() { if (groups.Count > 0) groups.RemoveAt(groups.Count - 1); }

		public static void DrawTexture(Rect r, Texture t) { Record("texture", NameOf(t), r); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode) { DrawTexture(r, t); }
		/// <summary>
		/// The texCoords argument is ignored, so the draw is recorded as the whole texture over the
		/// rect, while Unity shows only the part of the texture that texCoords picks out.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect texCoords) { DrawTexture(r, t); }

		public static void Label(Rect r, string text) { Record("label", "\"" + text + "\"", r); }
		/// <summary>
		/// The style is ignored, so its font, size, alignment and word wrap have no effect on what
		/// is recorded, while Unity lays the text out with them.
		/// </summary>
		public static void Label(Rect r, string text, GUIStyle style) { Label(r, text); }

		public static bool Button(Rect r, string text) { Record("button", "\"" + text + "\"", r); return Released(r); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Button(r, text); }
		public static bool Button(Rect r, Texture t) { Record("button", NameOf(t), r); return Released(r); }
		public static bool Button(Rect r, Texture t, GUIStyle style) { return Button(r, t); }
		public static bool Button(Rect r, GUIContent c) { Record("button", NameOf(c), r); return Released(r); }
		public static bool Button(Rect r, GUIContent c, GUIStyle style) { return Button(r, c); }

		static string Typed(Rect r, string text, int maxLength)
		{
			Record("text", "\"" + text + "\"", r);
			string typed = Input.TakeTypedText(inputPass);
			if (typed == null) return text;
			changed = true;
			return maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
		}
		/// <summary>
		/// There is no keyboard focus or caret in this stub: text fed through Input.Type replaces
		/// the whole field on its frame, while Unity edits the focused field key by key.
		/// </summary>
		public static string TextField(Rect r, string text) { return Typed(r, text, -1); }
		public static string TextArea(Rect r, string text, int maxLength, GUIStyle style) { return Typed(r, text, maxLength); }

		/// <summary>
		/// Empty in this stub, so no control is ever named, while Unity gives the next control this
		/// name for GUI.FocusControl and GUI.GetNameOfFocusedControl.
		/// </summary>
		public static void SetNextControlName(string name) { }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			pivot += GUI.Offset;
			Matrix4x4 m = Matrix4x4.TRS(pivot, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
		{
			pivot += GUI.Offset;
			Matrix4x4 m = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1)) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}
	}
}
