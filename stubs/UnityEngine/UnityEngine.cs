// Stands in for the Unity engine: what src/ calls, and the frames that run its scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI { }
namespace UnityEngine.Assertions.Must { }

namespace UnityEngine {
	public enum KeyCode { X, Mouse0 }

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		/// <summary>
		/// A zero vector gives NaN parts here, where Unity returns the zero vector.
		/// </summary>
		public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion { public static Quaternion identity; }
	public struct Color { public static Color green; }

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		// Nothing is drawn.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Time { public static float time { get; internal set; } }
	public static class Input { public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key); }

	public static class Random {
		static System.Random rng = new System.Random();
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public class Object {
		// Clones the original's object with its components at the position.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component {
			// Children are not cloned, unlike Unity, which copies the object's whole hierarchy.
			GameObject from = original.gameObject, clone = new GameObject(from.name + "(Clone)") { activeSelf = from.activeSelf };
			foreach (Component c in from.components) {
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			clone.transform.position = position;
			Debug.Log("created " + clone.name + " at " + position);
			return (T)clone.components[from.components.IndexOf(original)];
		}

		// Removes the object at the end of the frame.
		public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
	}

	public class GameObject : Object {
		public string name;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			if (value != activeSelf) Debug.Log((value ? "shown " : "hidden ") + name);
			activeSelf = value;
		}

		/// <summary>
		/// The Transform is kept out of components, so GetComponent&lt;Transform&gt;() gives null
		/// here, unlike Unity.
		/// </summary>
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			if (c is Transform t) transform = t; else components.Add(c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;

		// The world position: the parent's plus the local one.
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		// Nothing turns, so forward is always +z.
		public Vector3 forward => new Vector3(0, 0, 1);

		public Transform FindChild(string name) => Engine.objects.FirstOrDefault(o => o.transform.parent == this && o.name == name)?.transform;
	}

	public class RectTransform : Transform { }
	public class ParticleSystem : Component { }

	public class Camera : Component {
		// At depth 0 the point is the camera's own position.
		public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.forward * position.z;
	}

	public class AudioSource : Component {
		/// <summary>
		/// No clip runs out here, so isPlaying stays true until Stop, whereas Unity clears it when
		/// the clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; Debug.Log(gameObject.name + " plays"); }
		public void Stop() { if (isPlaying) Debug.Log(gameObject.name + " stops"); isPlaying = false; }
	}

	public class Animator : Component {
		Dictionary<string, bool> flags = new Dictionary<string, bool>();
		public void Play(string state) => Debug.Log(gameObject.name + " plays " + state);

		public void SetBool(string name, bool value) {
			if (flags.GetValueOrDefault(name) != value) Debug.Log(gameObject.name + " " + name + " = " + value);
			flags[name] = value;
		}
	}

	// A box of the given size around its object's position.
	public class Collider : Component {
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(Collider other) {
			Vector3 d = transform.position - other.transform.position, s = size + other.size;
			return Math.Abs(d.x) * 2 < s.x && Math.Abs(d.y) * 2 < s.y && Math.Abs(d.z) * 2 < s.z;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics {
		// The nearest active collider that the ray meets within maxDistance, and where.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			Vector3 d = direction.normalized;
			foreach (Collider c in Engine.Active<Collider>()) {
				Vector3 centre = c.transform.position;
				// near starts at 0, so a ray that starts inside a box hits it at its origin,
				// unlike Unity, which skips colliders that contain the origin.
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3; i++) {
					// where the ray crosses the box's two faces on this axis
					float a = (centre[i] - c.size[i] / 2 - origin[i]) / d[i];
					float b = (centre[i] + c.size[i] / 2 - origin[i]) / d[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				if (near <= far) {
					maxDistance = near;
					hitInfo = new RaycastHit { collider = c, point = origin + d * near };
				}
			}
			return hitInfo.collider != null;
		}
	}

	// The player loop: plays the scene frame by frame.
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>(), doomed = new List<GameObject>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Empties the scene and sets the clock back to 0.
		public static void Reset() {
			objects.Clear();
			doomed.Clear();
			started.Clear();
			touching.Clear();
			Time.time = 0;
		}

		// One frame of dt seconds in which the keys went down.
		public static void Frame(float dt, params KeyCode[] down) {
			Time.time += dt;
			keys = new HashSet<KeyCode>(down);
			StartScripts();
			List<Collider> colliders = Active<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in colliders)
				foreach (Collider b in colliders)
					if (a != b && (a.isTrigger || b.isTrigger) && a.Overlaps(b) && now.Add((a, b)) && !touching.Contains((a, b)))
						foreach (MonoBehaviour s in a.gameObject.components.OfType<MonoBehaviour>()) Send(s, "OnTriggerEnter", b);
			touching = now;
			foreach (MonoBehaviour s in Active<MonoBehaviour>())
				if (started.Contains(s) && s.gameObject.activeInHierarchy) Send(s, "Update");
			// what was shown or created during Update starts in this frame
			StartScripts();
			foreach (GameObject o in doomed)
				if (objects.Remove(o)) Debug.Log("removed " + o.name);
			doomed.Clear();
		}

		internal static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

		static void StartScripts() {
			foreach (MonoBehaviour s in Active<MonoBehaviour>())
				if (started.Add(s)) Send(s, "Start");
		}

		// Scripts' messages are found by name, public or not.
		static void Send(MonoBehaviour s, string message, params object[] args) =>
			s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(s, args);
	}
}
