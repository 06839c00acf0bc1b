// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and the
// frame loop (Awake/Start/Update/LateUpdate/OnGUI/OnDestroy, coroutines). Not a renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }
	public enum Space { World, Self }

	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }
		/// <summary>
		/// Runtime hash codes can repeat, so two live objects may share an ID here; Unity's
		/// instance IDs are unique.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) && IsNull(b)) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Runtime.Destroy(obj, 0f); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			// The root of the hierarchy is marked, so a child keeps its whole tree; Unity applies
			// DontDestroyOnLoad only to root objects and warns for a child.
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object original) { return Runtime.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Runtime.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Clone(original, null, null); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Runtime.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keep;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name, true)
		{
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(string name, bool register)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (register && !Runtime.assetMode) Runtime.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentT) if (!t.gameObject.activeFlag) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Runtime.ActiveChanged(this);
		}
		public void SetActiveRecursively(bool value)
		{
			activeFlag = value;
			foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(value);
			Runtime.ActiveChanged(this);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Runtime.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string typeName) { return AddComponent(Runtime.FindType(typeName)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string typeName) { Type t = Runtime.FindType(typeName); return t == null ? null : GetComponent(t); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(type, includeInactive, list);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren(typeof(T)).Cast<T>().ToArray(); }
		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeFlag) return;
			list.AddRange(GetComponents(type));
			foreach (Transform c in transform.children) c.gameObject.Collect(type, includeInactive, list);
		}

		public void SendMessage(string method) { Runtime.Send(this, method, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { Runtime.Send(this, method, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { Runtime.Send(this, method, null, false, options); }
		public void BroadcastMessage(string method)
		{
			// The message is sent without requiring a receiver, so no error is logged; Unity's
			// default for BroadcastMessage is RequireReceiver.
			Runtime.Send(this, method, null, false, SendMessageOptions.DontRequireReceiver);
			foreach (Transform c in transform.children.ToArray()) c.gameObject.BroadcastMessage(method);
		}
		/// <summary>
		/// This poses nothing; Unity samples the clip onto the object.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time) { }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				GameObject root = Find(parts[0]);
				if (root == null) return null;
				Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
				return t == null ? null : t.gameObject;
			}
			foreach (GameObject go in Runtime.objects) if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Runtime.objects.Where(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		}
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			// Every primitive gets a BoxCollider here; Unity gives a sphere a SphereCollider, a
			// capsule or cylinder a CapsuleCollider and a plane a MeshCollider.
			go.AddComponent<BoxCollider>();
			return go;
		}

		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Component : Object
	{
		// After Instantiate has copied the fields: what each copy must own alone.
		internal virtual void Cloned() { }
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Animation animation { get { return gameObject.animation; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string method) { gameObject.SendMessage(method); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true, awoken;
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag != value) { enabledFlag = value; Runtime.EnabledChanged(this); } }
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waitFor;
		internal float resumeAt;
		internal int startFrame;
		internal string methodName;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Runtime.FindMethod(GetType(), methodName, value != null);
			IEnumerator e = (IEnumerator)m.Invoke(this, value != null ? new object[] { value } : null);
			return Runtime.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Transform parent
		{
			get { return parentT; }
			set
			{
				// World position and rotation are kept, but localScale is left as it was; Unity
				// also adjusts the local scale to keep the world scale.
				Vector3 p = position; Quaternion r = rotation;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
			}
		}
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.gameObject.destroyed && c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space space) { position += space == Space.Self ? rotation * v : v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRot = localRot * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void RotateAround(Vector3 axis, float angle) { Rotate(axis, angle); }
		public void RotateAroundLocal(Vector3 axis, float angle) { Rotate(axis, angle); }
		public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
		public void LookAt(Vector3 target, Vector3 worldUp)
		{
			Vector3 d = target - position;
			if (d.sqrMagnitude > 1e-9f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	// The frame loop: what the engine does between scenes and frames.
	public static class Runtime
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Behaviour> awaitingStart = new List<Behaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, Func<string, GameObject>> prefabs = new Dictionary<string, Func<string, GameObject>>();
		static string pendingScene;
		internal static bool assetMode;
		static List<Behaviour> deferAwake;
		static List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		internal static List<Action> nextFrame = new List<Action>();
		public static int frame;
		public static string loadedScene = "";
		public static bool quitRequested;
		public static Action<string> Log = s => Console.WriteLine(s);

		public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
		// A prefab placeholder for every Resources path that starts with the prefix.
		public static void RegisterPrefab(string pathPrefix, Func<string, GameObject> builder) { prefabs[pathPrefix] = builder; }
		internal static GameObject BuildPrefab(string path, bool exactOnly = false)
		{
			string best = null;
			foreach (string p in prefabs.Keys)
				if ((exactOnly ? path.Equals(p, StringComparison.OrdinalIgnoreCase) : path.StartsWith(p, StringComparison.OrdinalIgnoreCase)) && (best == null || p.Length > best.Length)) best = p;
			return best == null ? null : AsAsset(() => prefabs[best](path));
		}
		// Makes objects that stand outside the scene, as assets to copy (nested makes included).
		internal static GameObject AsAsset(Func<GameObject> make)
		{
			bool was = assetMode;
			assetMode = true;
			try { return make(); }
			finally { assetMode = was; }
		}

		// Clears every object and registration: a fresh engine.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); awaitingStart.Clear(); coroutines.Clear(); pendingDestroy.Clear();
			sceneBuilders.Clear(); prefabs.Clear(); pendingOps.Clear(); nextFrame.Clear();
			pendingScene = null; frame = 0; loadedScene = ""; quitRequested = false;
			Time.Reset(); Input.Reset(); GUI.Reset(); Application.Reset(); Resources.ClearCache(); Random.Seed(1);
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray()) if (!go.transform.root.gameObject.keep) DestroyNow(go);
			loadedScene = name;
			Time.timeSinceLevelLoadStart = Time.time;
			Log("[scene] " + name);
			Action builder;
			deferAwake = new List<Behaviour>();
			try
			{
				if (sceneBuilders.TryGetValue(name, out builder)) builder();
				else Log("[scene] no builder for " + name);
			}
			finally
			{
				List<Behaviour> woken = deferAwake; deferAwake = null;
				foreach (Behaviour b in woken) if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
			}
			// The level index passed is always 0; Unity passes the loaded level's index.
			foreach (GameObject go in objects.ToArray()) Send(go, "OnLevelWasLoaded", 0, true, SendMessageOptions.DontRequireReceiver);
		}
		// The phone sends the app to the background (true) or back (false): OnApplicationPause to all.
		public static void Pause(bool paused)
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.activeInHierarchy) Send(go, "OnApplicationPause", paused, true, SendMessageOptions.DontRequireReceiver);
		}
		internal static void Quit()
		{
			quitRequested = true;
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed) Send(go, "OnApplicationQuit", null, false, SendMessageOptions.DontRequireReceiver);
		}
		internal static void RequestScene(string name) { pendingScene = name; }
		internal static void RequestScene(AsyncOperation op) { pendingOps.Add(op); pendingScene = op.scene; }

		public static void Frame()
		{
			Input.BeginFrame(frame);
			foreach (Action a in nextFrame.ToArray()) { nextFrame.Remove(a); a(); }
			StartPending();
			// One fixed step a frame; none while time is stopped.
			if (Time.timeScale > 0f) foreach (Behaviour b in Live()) if (b.enabledFlag) Call(b, "FixedUpdate");
			foreach (Behaviour b in Live()) if (b.enabledFlag) Call(b, "Update");
			StepCoroutines(false);
			StartPending();
			foreach (Behaviour b in Live()) if (b.enabledFlag) Call(b, "LateUpdate");
			StartPending();
			// Destroyed after the update loop, before anything is drawn.
			FlushDestroy();
			// Drawn back (highest depth; the first made among equals) to front; a mouse event goes
			// to the front first, as Unity sends it.
			List<Behaviour> paint = Live().OrderByDescending(b => GUI.DepthOf(b)).ToList();
			if (Input.HasPointerEvent)
			{
				GUI.BeginPass(true);
				for (int i = paint.Count - 1; i >= 0; i--) if (paint[i].enabledFlag && !paint[i].destroyed) { GUI.Enter(paint[i]); Call(paint[i], "OnGUI"); }
			}
			GUI.BeginPass(false);
			foreach (Behaviour b in Live().OrderByDescending(b => GUI.DepthOf(b))) if (b.enabledFlag) { GUI.Enter(b); Call(b, "OnGUI"); }
			GUI.EndFrame();
			StepCoroutines(true);
			FlushDestroy();
			Input.EndFrame();
			frame++;
			Time.Step();
			if (pendingScene != null)
			{
				string s = pendingScene; pendingScene = null;
				LoadScene(s);
				foreach (AsyncOperation op in pendingOps) op.isDone = true;
				pendingOps.Clear();
			}
		}

		static IEnumerable<Behaviour> Live()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && !b.destroyed && !awaitingStart.Contains(b)) yield return b;
				}
			}
		}

		static void StartPending()
		{
			while (true)
			{
				Behaviour b = awaitingStart.FirstOrDefault(x => x.destroyed || (x.gameObject.activeInHierarchy && x.enabledFlag));
				if (b == null) return;
				awaitingStart.Remove(b);
				if (!b.destroyed) Call(b, "Start");
			}
		}

		internal static void Added(Component c)
		{
			if (!objects.Contains(c.gameObject.transform.root.gameObject)) return;
			Behaviour b = c as Behaviour;
			if (b == null) return;
			awaitingStart.Add(b);
			if (deferAwake != null) deferAwake.Add(b);
			else if (c.gameObject.activeInHierarchy) Wake(b);
		}
		// Awake once, when the object is first active; then OnEnable.
		static void Wake(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (!b.destroyed && b.enabledFlag) Call(b, "OnEnable");
		}
		internal static void ActiveChanged(GameObject go)
		{
			if (!objects.Contains(go.transform.root.gameObject)) return;
			foreach (Component c in go.GetComponentsInChildren(typeof(Behaviour), true))
			{
				Behaviour b = (Behaviour)c;
				if (!c.gameObject.activeInHierarchy) { if (b.awoken && b.enabledFlag) Call(b, "OnDisable"); }
				else Wake(b);
			}
		}
		internal static void EnabledChanged(Behaviour b) { if (b.awoken && b.gameObject.activeInHierarchy) Call(b, b.enabledFlag ? "OnEnable" : "OnDisable"); }

		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		// A method by name, private ones too, the most derived first; one that takes the argument
		// is preferred, else the other form (Unity drops an argument the receiver does not take).
		internal static MethodInfo FindMethod(Type t, string name, bool withArg)
		{
			string key = t.FullName + ":" + name + ":" + withArg;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			MethodInfo other = null;
			for (Type k = t; k != null && found == null; k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.GetParameters().Length > 1) continue;
					if (m.GetParameters().Length == (withArg ? 1 : 0)) { found = m; break; }
					if (other == null) other = m;
				}
			found = found ?? other;
			methodCache[key] = found;
			return found;
		}
		static void Call(Behaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0) return;
			Invoke(b, m, null);
		}
		static void Invoke(Object target, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r, m.Name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
		internal static void Send(GameObject go, string method, object value, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), method, hasArg);
				if (m == null) continue;
				received = true;
				Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { routine = routine, owner = owner, methodName = name, startFrame = frame };
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner && (name == null || c.methodName == name)) c.done = true;
		}
		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.waitFor = y;
			c.startFrame = frame;
			if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is IEnumerator) c.waitFor = StartCoroutine(c.owner, (IEnumerator)y, null);
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c.waitFor;
			if (endOfFrame) return y is WaitForEndOfFrame && c.startFrame <= frame;
			if (y is WaitForEndOfFrame) return false;
			if (c.startFrame == frame && !(y is Coroutine)) return false;
			if (y is WaitForSeconds) return Time.time >= c.resumeAt;
			if (y is Coroutine) return ((Coroutine)y).done;
			if (y is WWW) return ((WWW)y).isDone;  // waits for the answer: runs repeat
			if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
			return true;
		}
		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Destroy
		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		static void FlushDestroy()
		{
			foreach (var p in pendingDestroy.ToArray())
				if (Time.time >= p.Value) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
		}
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			// Destroying a Transform removes its whole object here; Unity refuses and logs an
			// error.
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); return; }
			obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && objects.Contains(c.gameObject.transform.root.gameObject) && !awaitingStart.Contains(b) && c.gameObject.activeInHierarchy)
				Call(b, "OnDisable");
			if (b != null && objects.Contains(c.gameObject.transform.root.gameObject)) Call(b, "OnDestroy");
			awaitingStart.Remove(b);
			c.destroyed = true;
		}

		// Instantiate: copies the object, its children and its components' fields.
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				Object copy = (Object)CopyFields(original, original.GetType(), null);
				// The copy keeps the original's name; Unity's Instantiate adds "(Clone)" to it.
				copy.name = original.name;
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject made = CloneTree(src, map);
			made.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> p in map)
				if (p.Value is Component && !(p.Value is Transform)) Remap((Component)p.Value, map);
			if (pos.HasValue) made.transform.position = pos.Value;
			if (rot.HasValue) made.transform.rotation = rot.Value;
			Register(made);
			if (original is Component) return (Object)map[original];
			return made;
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.activeFlag = src.activeFlag; go.tag = src.tag; go.layer = src.layer;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go; map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)CopyFields(c, c.GetType(), null);
				nc.gameObject = go;
				nc.Cloned();
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in src.transform.children)
			{
				GameObject child = CloneTree(ch.gameObject, map);
				child.transform.parentT = go.transform;
				go.transform.children.Add(child.transform);
			}
			return go;
		}
		static object CopyFields(object src, Type t, object dst)
		{
			dst = dst ?? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every field is copied, private and non-serialized ones too, and a list or
					// other non-array reference is shared with the original; Unity's Instantiate
					// copies only serialized fields and gives each clone its own serialized lists.
					object v = f.GetValue(src);
					if (v is Array && !(v is Object[]) && f.FieldType.IsArray && !(k.Namespace == "UnityEngine")) v = ((Array)v).Clone();
					f.SetValue(dst, v);
				}
			if (dst is Behaviour) ((Behaviour)dst).awoken = false;
			return dst;
		}
		static void Remap(Component c, Dictionary<object, object> map)
		{
			for (Type k = c.GetType(); k != null && k != typeof(Component); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c), nv;
					if (v != null && !(v is ValueType) && map.TryGetValue(v, out nv)) f.SetValue(c, nv);
				}
		}
		static void Register(GameObject go)
		{
			objects.Add(go);
			foreach (Component c in go.components) Added(c);
			foreach (Transform ch in go.transform.children) Register(ch.gameObject);
		}
	}
}
