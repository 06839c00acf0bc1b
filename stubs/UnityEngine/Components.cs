// Stand-in for the Unity engine (UnityEngine): the built-in components the game uses.
// Renderers, particles and audio keep their settings and draw or play nothing;
// animations keep time so that the game can wait on them; cameras project for taps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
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
	}

	public static class Physics
	{
		/// <summary>
		/// The mask here is -1, so colliders on every layer are hit; Unity's default mask leaves
		/// out the Ignore Raycast layer.
		/// </summary>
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
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		/// <summary>
		/// The box is kept axis-aligned from position and lossy scale, so a rotated collider is hit
		/// as if unrotated; Unity tests the rotated box.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[] { new Material((Shader)null) };
		public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		/// <summary>
		/// Both properties give the same instance; in Unity the material getter makes a
		/// per-renderer copy on first use, while sharedMaterial gives the shared asset.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return mats; } set { mats = value; } }
		internal override void Cloned() { mats = mats.Select(m => m == null ? null : new Material(m)).ToArray(); }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float startWidth, endWidth;
		public void SetPosition(int index, Vector3 p) { positions[index] = p; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class MeshFilter : Component { }

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public Color startColor = Color.white;
		/// <summary>
		/// This is always false, so nothing waits on particles; Unity gives true while particles
		/// remain.
		/// </summary>
		public bool IsAlive() { return false; }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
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
		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	// Legacy animation: keeps which clip plays and for how long; moves nothing.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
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
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			s.enabled = true; s.time = 0f; s.weight = 1f;
			return true;
		}
		/// <summary>
		/// This switches at once and ignores fadeLength; Unity blends over that time.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string name, QueueMode mode)
		{
			if (mode == QueueMode.PlayNow || !isPlaying) Play(name); else queued.Add(name);
			return this[name];
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } queued.Clear(); }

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
		/// <summary>
		/// This is one second unless set; Unity gives the clip's real duration.
		/// </summary>
		public float length = 1f;
	}

	// Keeps what plays; makes no sound.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float playedAt = -1f;
		public AudioClip lastOneShot;
		/// <summary>
		/// This is measured in scaled game time, so timeScale stretches or stops it; Unity's audio
		/// plays on whatever the timeScale.
		/// </summary>
		public bool isPlaying { get { return playedAt >= 0 && clip != null && (loop || Time.time - playedAt < clip.length); } }
		public void Play() { playedAt = Time.time; }
		public void Stop() { playedAt = -1f; }
		public void Pause() { playedAt = -1f; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
	}
	public class AudioListener : Behaviour { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// aspect is read from the screen once, when the camera is made; Unity follows the screen
		/// until a script sets it.
		/// </summary>
		public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f, aspect = Screen.width / (float)Screen.height;
		public bool orthographic;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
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
		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1f)) - transform.position);
		}
	}
}
