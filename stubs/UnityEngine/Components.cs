// Stand-in for the Unity engine (UnityEngine): the built-in components the game uses.
// Renderers, particles and audio keep their settings and draw or play nothing;
// animations keep time so that the game can wait on them; cameras project for taps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z; }
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
				if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < Math.Max(tmin, 0f)) return false;
			distance = Math.Max(tmin, 0f);
			return true;
		}
		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d <= best)
				{
					best = d;
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			}
			return hit.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
			hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), transform.lossyScale * (radius * 2f)); } }
	}
	public class MeshCollider : Collider { }
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic, useGravity;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows, receiveShadows;
		Material[] mats = new Material[] { new Material((Shader)null) };
		public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return mats; } set { mats = value; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		internal override void Cloned() { mats = mats.Select(m => m == null ? null : new Material(m)).ToArray(); }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time, startWidth, endWidth; }
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		public Vector3[] positions = new Vector3[2];
		public float startWidth, endWidth;
		public Color startColor, endColor;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 p) { positions[index] = p; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}
	public class MeshFilter : Component
	{
		Mesh m = new Mesh();
		public Mesh mesh { get { return m; } set { m = value; } }
		public Mesh sharedMesh { get { return m; } set { m = value; } }
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f, startSpeed = 1f, startLifetime = 1f, duration = 1f, playbackSpeed = 1f, emissionRate = 10f;
		public Color startColor = Color.white;
		public bool loop, playOnAwake = true, enableEmission = true;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public int particleCount { get { return 0; } }
		public bool IsAlive() { return playing; }
		public bool IsAlive(bool withChildren) { return playing; }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
	}
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize, maxSize, minEnergy, maxEnergy, minEmission, maxEmission;
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}
	public class ParticleAnimator : Component { public bool autodestruct; }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
	}

	public class GUIElement : Behaviour { }
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = Color.grey;
		public Rect pixelInset;
	}
	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material;
		public Color color = Color.white;
		public Vector2 pixelOffset;
		public int fontSize;
		public Font font;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}
	public enum TextAlignment { Left, Center, Right }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode;
		public bool legacy = true;
	}

	public class AnimationState
	{
		internal Animation owner;
		public AnimationClip clip;
		public string name;
		public float time, speed = 1f, weight;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		public void AddMixingTransform(Transform t) { }
		public void AddMixingTransform(Transform t, bool recursive) { }
	}

	// Legacy animation: keeps which clip plays and for how long; moves nothing.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();
		List<string> queued = new List<string>();

		internal override void Cloned()
		{
			states = states.Select(s => new AnimationState { owner = this, clip = s.clip, name = s.name, speed = s.speed, wrapMode = s.wrapMode, layer = s.layer }).ToList();
			queued = new List<string>();
		}
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogError("AddClip: clip is null"); return; }
			RemoveClip(newName);
			states.Add(new AnimationState { owner = this, clip = clip, name = newName, wrapMode = clip.wrapMode });
			if (this.clip == null) this.clip = clip;
		}
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(states.Where(s => s.clip == clip).Select(s => s.name).FirstOrDefault() ?? ""); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			s.enabled = true; s.time = 0f; s.weight = 1f;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		public void Blend(string name) { }
		public void Blend(string name, float targetWeight) { }
		public void Blend(string name, float targetWeight, float fadeLength) { }
		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string name, QueueMode mode)
		{
			if (mode == QueueMode.PlayNow || !isPlaying) Play(name); else queued.Add(name);
			return this[name];
		}
		public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode mode) { return PlayQueued(name, mode); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } queued.Clear(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
		public void Sample() { }

		void Update()
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if ((w == WrapMode.Default || w == WrapMode.Once) && s.time >= s.length) { s.enabled = false; s.time = 0; }
			}
			if (queued.Count > 0 && !isPlaying) { string n = queued[0]; queued.RemoveAt(0); Play(n); }
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public int samples, channels = 1, frequency = 44100;
	}

	// Keeps what plays; makes no sound.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time, panLevel, minDistance = 1f, maxDistance = 500f;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		float playedAt = -1f;
		public AudioClip lastOneShot;
		public bool isPlaying { get { return playedAt >= 0 && clip != null && (loop || Time.time - playedAt < clip.length); } }
		public void Play() { playedAt = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { playedAt = -1f; }
		public void Pause() { playedAt = -1f; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth, aspect = Screen.width / (float)Screen.height;
		public bool orthographic;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public Color backgroundColor = Color.black;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().ToArray(); } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }
		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z), w = h * aspect;
			if (Math.Abs(h) < 1e-9f) return new Vector3(Screen.width / 2f, Screen.height / 2f, l.z);
			return new Vector3((l.x / w + 1f) * 0.5f * Screen.width, (l.y / h + 1f) * 0.5f * Screen.height, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float h = HalfHeight(s.z), w = h * aspect;
			Vector3 l = new Vector3((s.x / Screen.width * 2f - 1f) * w, (s.y / Screen.height * 2f - 1f) * h, s.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1f)) - transform.position);
		}
		public void Render() { }
	}
}
