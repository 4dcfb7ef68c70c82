// Stand-in for the Unity 4 engine (UnityEngine): not Unity, only the members our scripts call, doing
// the plain work they need (objects, messages, coroutines, box physics, prefs, scene loading).
// Engine is the host's side: example/ and tests/ register scenes, load them and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2 (float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator * (Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
	public static float Distance (Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
	/// <summary>
	/// Prints only x and y, each to one decimal, whereas Unity's Vector3 prints all three
	/// components.
	/// </summary>
	public override string ToString () { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", x, y); }
}

public struct Quaternion {
	public Vector3 eulerAngles;
}

public static class Mathf {
	public static float Abs (float f) { return Math.Abs(f); }
}

public static class Random {
	static System.Random random = new System.Random();
	public static int Range (int min, int max) { return random.Next(min, max); }
}

public static class Time {
	public static float timeScale = 1;
}

public class WaitForSeconds {
	public float seconds;
	public WaitForSeconds (float seconds) { this.seconds = seconds; }
}

public struct RaycastHit { }

public enum KeyCode { Escape }

public enum RuntimePlatform { Android }

public static class Input {
	public static bool GetKey (KeyCode key) { return Engine.keys.Contains(key); }
	/// <summary>
	/// Always false here, and GetAxis below always 0, while Unity reads the configured input
	/// buttons and axes.
	/// </summary>
	public static bool GetButton (string name) { return false; }
	public static float GetAxis (string name) { return 0; }
}

public static class Application {
	public static int loadedLevel { get; internal set; }
	/// <summary>
	/// Always reports Android, whereas Unity gives the platform actually running.
	/// </summary>
	public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
	public static void LoadLevel (int index) { Engine.pending = index; }
	public static void Quit () { Engine.quit = true; Console.WriteLine("game quit"); }
}

// Kept in a plain file (key, tab, value a line) when the host names one; in memory otherwise.
public static class PlayerPrefs {
	static Dictionary<string, string> prefs = new Dictionary<string, string>();
	static string file;
	public static void Load (string path) {
		file = path;
		prefs = path != null && File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
	}
	public static string GetString (string key) { string v; return prefs.TryGetValue(key, out v) ? v : ""; }
	public static int GetInt (string key) { int v; int.TryParse(GetString(key), out v); return v; }
	public static float GetFloat (string key) { float v; float.TryParse(GetString(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v); return v; }
	public static void SetInt (string key, int value) { Set(key, value.ToString()); }
	public static void SetFloat (string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	static void Set (string key, string value) {
		prefs[key] = value;
		// Rewrites the whole file on every set, unlike Unity, which writes prefs to disk only on
		// Save or on quit.
		if (file != null) File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
	}
}

public class Object {
	public string name;

	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
		Component c = original as Component;
		GameObject copy = Engine.Copy(c != null ? c.gameObject : (GameObject)original, null);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		// Awake and OnEnable run for every copied behaviour, even on inactive objects, where Unity
		// waits until the object becomes active.
		foreach (MonoBehaviour b in Engine.Behaviours(copy)) { Engine.Call(b, "Awake"); Engine.Call(b, "OnEnable"); }
		return c != null ? copy.components[c.gameObject.components.IndexOf(c)] : (Object)copy;
	}

	/// <summary>
	/// Only game objects can be passed here, since a component fails the cast, whereas Unity's
	/// Destroy also removes a single component.
	/// </summary>
	public static void Destroy (Object obj, float t = 0) { Engine.doomed.Add(new KeyValuePair<GameObject, double>((GameObject)obj, Engine.time + t)); }
}

public class GameObject : Object {
	public string tag = "Untagged";
	public int layer;
	public bool activeSelf = true;
	public Transform transform;
	internal List<Component> components = new List<Component>();

	public GameObject (string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	public GameObject gameObject { get { return this; } }
	public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
	/// <summary>
	/// Only flips the flag: no OnEnable or OnDisable is sent, as Unity would send.
	/// </summary>
	public void SetActive (bool value) { activeSelf = value; }

	public T AddComponent<T> () where T : Component, new() {
		T c = new T();
		c.gameObject = this;
		components.Add(c);
		return c;
	}

	public T GetComponent<T> () where T : class { return components.OfType<T>().FirstOrDefault(); }
	public T GetComponentInChildren<T> () where T : class {
		return GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
	}

	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	public Animation animation { get { return GetComponent<Animation>(); } }

	public void SendMessage (string method, object value = null) {
		// A message that no behaviour handles is dropped silently, while Unity's default logs an
		// error.
		foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, method, value);
	}

	public static GameObject Find (string name) { return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform { get { return gameObject.transform; } }
	public string tag { get { return gameObject.tag; } }
	public Renderer renderer { get { return gameObject.renderer; } }
	public AudioSource audio { get { return gameObject.audio; } }
	public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
	public void SendMessage (string method) { gameObject.SendMessage(method); }
}

// A child's position is its parent's position plus the parent's scale times its localPosition.
public class Transform : Component, IEnumerable {
	public Vector3 localPosition;
	public Vector3 localScale = new Vector3(1, 1, 1);
	public Quaternion rotation;
	Transform parentTransform;
	internal List<Transform> children = new List<Transform>();

	public Transform parent {
		get { return parentTransform; }
		set {
			if (parentTransform != null) parentTransform.children.Remove(this);
			// The local position is kept, so the world position moves, whereas Unity's parent
			// setter keeps the world position.
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}
	}

	public Vector3 position {
		get {
			if (parent == null) return localPosition;
			Vector3 p = parent.position, s = parent.localScale;
			// Rotation plays no part in positions here, unlike Unity's transforms.
			return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
		}
		set {
			if (parent == null) { localPosition = value; return; }
			Vector3 p = parent.position, s = parent.localScale;
			localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, (value.z - p.z) / s.z);
		}
	}

	public int childCount { get { return children.Count; } }
	public Transform GetChild (int index) { return children[index]; }
	public IEnumerator GetEnumerator () { return children.ToList().GetEnumerator(); }
	public void Translate (float x, float y, float z) { position += new Vector3(x, y, z); }
	public void RotateAroundLocal (Vector3 axis, float angle) { rotation.eulerAngles += axis * (angle * 180 / (float)Math.PI); }
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	public void StartCoroutine (IEnumerator routine) {
		Engine.Routine r = new Engine.Routine { owner = this, steps = routine };
		Engine.routines.Add(r);
		Engine.Step(r);
	}
}

// The project's collision matrix: pairs of layers whose colliders pass through each other.
public static class Physics {
	static HashSet<int> ignored = new HashSet<int>();
	public static void IgnoreLayerCollision (int layer1, int layer2) { ignored.Add(layer1 * 32 + layer2); ignored.Add(layer2 * 32 + layer1); }
	internal static bool Ignores (Component a, Component b) { return ignored.Contains(a.gameObject.layer * 32 + b.gameObject.layer); }
}

public class Collider : Component {
	public bool enabled = true;
	public bool isTrigger;
	public Vector3 center;
	public Vector3 size = new Vector3(1, 1, 1);
	internal Vector3 min { get { return transform.position + center - size * 0.5f; } }
	internal Vector3 max { get { return transform.position + center + size * 0.5f; } }
	internal bool Overlaps (Collider o, Vector3 at) {
		Vector3 d = at + center - o.transform.position - o.center;
		// Only x and y are compared and the transform's scale is ignored, while Unity's box
		// colliders overlap in 3D and scale with their object.
		return Math.Abs(d.x) < (size.x + o.size.x) / 2 && Math.Abs(d.y) < (size.y + o.size.y) / 2;
	}
}

public class BoxCollider : Collider { }

[Flags]
public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

public class CharacterController : Collider {
	public CollisionFlags collisionFlags;
	public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

	// Stops at solid boxes of other objects: on top of one, under one, or with its x move undone.
	public CollisionFlags Move (Vector3 motion) {
		Vector3 from = transform.position, to = from + motion;
		collisionFlags = CollisionFlags.None;
		// Only box colliders block movement here; Unity's controller also stops at other collider
		// types and slides along walls rather than dropping the x move.
		foreach (BoxCollider b in Engine.Colliders().OfType<BoxCollider>()) {
			if (b.isTrigger || b.gameObject == gameObject || Physics.Ignores(this, b) || !Overlaps(b, to)) continue;
			if (motion.y < 0 && from.y + center.y - size.y / 2 >= b.max.y - 0.001f) {
				to.y = b.max.y + size.y / 2 - center.y;
				collisionFlags |= CollisionFlags.Below;
			} else if (motion.y > 0 && from.y + center.y + size.y / 2 <= b.min.y + 0.001f) {
				to.y = b.min.y - size.y / 2 - center.y;
				collisionFlags |= CollisionFlags.Above;
			} else {
				to.x = from.x;
				collisionFlags |= CollisionFlags.Sides;
			}
		}
		transform.position = to;
		return collisionFlags;
	}
}

// Velocity is in units a second; it moves its object each frame, with no collisions.
public class Rigidbody : Component {
	public Vector3 velocity;
	public float mass = 1;
	public void AddForce (Vector3 force) { velocity += force * (0.02f / mass); }
}

public class Texture2D : Object {
	public Texture2D (string name) { this.name = name; }
}

public class AudioClip : Object {
	public AudioClip (string name) { this.name = name; }
}

public class Material : Object {
	public Texture2D mainTexture;
	public Vector2 mainTextureScale = new Vector2(1, 1);
	Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
	public void SetTextureOffset (string property, Vector2 offset) { offsets[property] = offset; }
	public Vector2 GetTextureOffset (string property) { Vector2 v; offsets.TryGetValue(property, out v); return v; }
}

public class Renderer : Component {
	Material shared;
	public Material material { get { return shared ?? (shared = new Material()); } }
}

public class AudioSource : Behaviour {
	public AudioClip clip;
	public void Play () { Console.WriteLine("sound " + clip.name); }
}

public class AudioListener : Behaviour { }

public class Animation : Behaviour {
	public string played;
	public void Play () { Play("default"); }
	public void Play (string name) { played = name; }
}

// The host's side: scenes, frames (1/60 s each), messages, coroutines, destroys and triggers.
public static class Engine {
	internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; public double at; }

	public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
	public static List<GameObject> objects = new List<GameObject>();
	public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
	public static bool quit;
	internal static int? pending;
	internal static double time;
	internal static int frame;
	internal static List<Routine> routines = new List<Routine>();
	internal static List<KeyValuePair<GameObject, double>> doomed = new List<KeyValuePair<GameObject, double>>();
	static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
	static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
	static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

	public static void Load (int index) {
		Action build;
		if (!scenes.TryGetValue(index, out build)) { Console.WriteLine("scene " + index + " is not registered"); return; }
		foreach (GameObject o in objects.ToList()) Kill(o);
		objects.Clear(); routines.Clear(); doomed.Clear(); started.Clear(); touching.Clear();
		pending = null;
		Application.loadedLevel = index;
		build();
		foreach (MonoBehaviour b in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) { Call(b, "Awake"); Call(b, "OnEnable"); }
		Console.WriteLine("scene " + index + " loaded");
	}

	public static void Frame () {
		time += Time.timeScale / 60.0;
		frame++;
		List<MonoBehaviour> live = Live();
		foreach (MonoBehaviour b in live) if (started.Add(b)) Call(b, "Start");
		foreach (MonoBehaviour b in Live()) Call(b, "Update");
		foreach (Routine r in routines.ToList()) if (r.frame < frame && time >= r.at && routines.Contains(r)) Step(r);
		foreach (Rigidbody rb in objects.Where(o => o.activeInHierarchy).Select(o => o.rigidbody).Where(rb => rb != null)) rb.transform.position += rb.velocity * (Time.timeScale / 60f);
		Triggers();
		foreach (KeyValuePair<GameObject, double> d in doomed.ToList()) if (time >= d.Value) { doomed.Remove(d); Kill(d.Key); }
		keys.Clear();
		if (pending != null) { int index = pending.Value; pending = null; Load(index); }
	}

	internal static IEnumerable<MonoBehaviour> Behaviours (GameObject o) {
		return o.components.OfType<MonoBehaviour>().Concat(o.transform.children.SelectMany(c => Behaviours(c.gameObject)));
	}

	static List<MonoBehaviour> Live () {
		return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
	}

	internal static IEnumerable<Collider> Colliders () {
		return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);
	}

	internal static void Step (Routine r) {
		if (!r.steps.MoveNext()) { routines.Remove(r); return; }
		WaitForSeconds wait = r.steps.Current as WaitForSeconds;
		r.frame = frame;
		// Any yielded value other than WaitForSeconds waits one frame, so a yielded nested
		// coroutine is not waited on as Unity would.
		r.at = wait != null ? time + wait.seconds : 0;
	}

	internal static void Call (MonoBehaviour b, string name, object value = null) {
		Tuple<Type, string> key = Tuple.Create(b.GetType(), name);
		MethodInfo m;
		if (!methods.TryGetValue(key, out m)) methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
	}

	static Transform Root (Transform t) { return t.parent == null ? t : Root(t.parent); }

	static void Triggers () {
		List<Collider> all = Colliders().ToList();
		HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
		// No rigidbody is needed on either side, though Unity sends trigger messages only when one
		// of the pair has a rigidbody or character controller.
		for (int i = 0; i < all.Count; i++)
			for (int j = i + 1; j < all.Count; j++)
				if ((all[i].isTrigger || all[j].isTrigger) && Root(all[i].transform) != Root(all[j].transform) && !Physics.Ignores(all[i], all[j]) && all[i].Overlaps(all[j], all[i].transform.position))
					now.Add(Tuple.Create(all[i], all[j]));
		foreach (Tuple<Collider, Collider> p in now.Where(p => !touching.Contains(p)).ToList()) Send(p, "OnTriggerEnter");
		foreach (Tuple<Collider, Collider> p in touching.Where(p => !now.Contains(p)).ToList()) Send(p, "OnTriggerExit");
		touching = now;
	}

	static void Send (Tuple<Collider, Collider> p, string message) {
		p.Item1.gameObject.SendMessage(message, p.Item2);
		p.Item2.gameObject.SendMessage(message, p.Item1);
	}

	static void Kill (GameObject o) {
		if (!objects.Remove(o)) return;
		foreach (Transform c in o.transform.children.ToList()) Kill(c.gameObject);
		o.transform.parent = null;
		routines.RemoveAll(r => r.owner.gameObject == o);
		foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>()) { Call(b, "OnDisable"); Call(b, "OnDestroy"); }
	}

	// Copies an object with its children and components (their fields too; each renderer gets its own material).
	internal static GameObject Copy (GameObject original, Transform parent) {
		// The copy keeps the original's name, where Unity appends "(Clone)".
		GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
		copy.transform.parent = parent;
		copy.transform.localPosition = original.transform.localPosition;
		copy.transform.localScale = original.transform.localScale;
		foreach (Component c in original.components.Where(c => !(c is Transform))) {
			Component n = (Component)Activator.CreateInstance(c.GetType());
			n.gameObject = copy;
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.FieldType != typeof(Material)) f.SetValue(n, f.GetValue(c));
			copy.components.Add(n);
		}
		foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform);
		return copy;
	}
}
}
