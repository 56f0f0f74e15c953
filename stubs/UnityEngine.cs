// Stand-in for the Unity engine (UnityEngine), not the engine: the objects, components and message
// order that the game's scripts call, and Host, the calls through which the host program builds
// scenes, feeds touches, keys, GUI clicks and trigger contacts, and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

#pragma warning disable 660, 661
namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public string name { get; set; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			return (aNull || bNull) ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static void Destroy(Object obj) {
			Host.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object obj) {
			Transform t = ((obj as GameObject) ?? ((Component)obj).gameObject).transform;
			while (t.parent != null) {
				t = t.parent;
			}
			t.gameObject.kept = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			return Host.Clone(original);
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().Where(c => c != null).ToArray();
		}

		internal Object RawCopy() {
			return (Object)MemberwiseClone();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public string tag = "Untagged";

		public bool activeSelf { get; private set; }

		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject") {
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
			Host.AwakeTree(this);
		}

		public bool CompareTag(string other) {
			return tag == other;
		}

		public T AddComponent<T>() where T : Component {
			T c = Activator.CreateInstance<T>();
			Attach(c);
			Host.Wake(c);
			return c;
		}

		public T GetComponent<T>() {
			return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name) {
			return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}
	}

	public class Component : Object {
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } }

		public bool CompareTag(string other) {
			return gameObject.CompareTag(other);
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		// Children hidden by themselves are passed over; an inactive parent does not hide them.
		public T GetComponentInChildren<T>() {
			T found = GetComponent<T>();
			foreach (Transform child in transform.children) {
				if (found == null && child.gameObject.activeSelf) {
					found = child.GetComponentInChildren<T>();
				}
			}
			return found;
		}

		public T GetComponentInParent<T>() {
			T found = GetComponent<T>();
			return (found == null && transform.parent != null) ? transform.parent.GetComponentInParent<T>() : found;
		}
	}

	public class Transform : Component {
		Vector3 pos;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = Vector3.one;

		public Transform parent { get; private set; }

		// Children keep their place relative to the parent when it moves.
		public Vector3 position {
			get { return pos; }
			set {
				Vector3 delta = value - pos;
				pos = value;
				foreach (Transform child in children) {
					child.position = child.position + delta;
				}
			}
		}

		public void SetParent(Transform newParent) {
			if (parent != null) {
				parent.children.Remove(this);
			}
			parent = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
		}
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal int frame;
		internal float until;
	}

	public class MonoBehaviour : Component {
		internal List<Coroutine> routines = new List<Coroutine>();

		// Runs at once up to the first yield, as in Unity.
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { routine = routine };
			routines.Add(c);
			Step(c);
			return c;
		}

		internal void Step(Coroutine c) {
			if (!c.routine.MoveNext()) {
				routines.Remove(c);
				return;
			}
			c.frame = Host.frameCount;
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.until = (wait != null) ? Time.time + wait.seconds : 0;
		}
	}

	/// <summary>
	/// What the Unity host does around the scripts: scenes, messages in their order, frames and input.
	/// </summary>
	public static class Host {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static int frameCount;
		static bool building;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Debug.Log messages, oldest first.</summary>
		public static readonly List<string> Logged = new List<string>();

		/// <summary>Texts that GUI calls drew in the last frame.</summary>
		public static readonly List<string> Gui = new List<string>();

		public static void RegisterScene(string name, Action build) {
			scenes[name] = build;
		}

		/// <summary>
		/// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes it: every
		/// Awake of the scene runs after all its objects and inspector values are in place.
		/// </summary>
		internal static void LoadScene(string name) {
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && !go.kept) {
					Destroy(go);
				}
			}
			building = true;
			try {
				scenes[name]();
			} finally {
				building = false;
			}
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null) {
					AwakeTree(go);
				}
			}
		}

		/// <summary>
		/// One frame: time moves on by seconds of real time, then Start for new scripts, Update,
		/// the coroutines that are due, OnGUI; keys pressed and GUI clicks last this one frame.
		/// </summary>
		public static void Frame(float seconds = 0.02f) {
			frameCount++;
			Time.realtimeSinceStartup += seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live()) {
				if (!b.started && Alive(b)) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Live()) {
				if (Alive(b)) {
					Call(b, "Update");
				}
			}
			foreach (MonoBehaviour b in Live()) {
				foreach (Coroutine c in b.routines.ToArray()) {
					if (!Alive(b)) {
						b.routines.Clear();
					} else if (frameCount > c.frame && Time.time >= c.until) {
						b.Step(c);
					}
				}
			}
			Gui.Clear();
			foreach (MonoBehaviour b in Live()) {
				if (Alive(b)) {
					Call(b, "OnGUI");
				}
			}
			GUI.click = null;
			Input.keysDown.Clear();
		}

		public static void Frames(int count, float seconds = 0.02f) {
			for (int i = 0; i < count; i++) {
				Frame(seconds);
			}
		}

		/// <summary>One finger on the screen at x from now on.</summary>
		public static void Touch(float x, TouchPhase phase) {
			Input.touches = new[] { new UnityEngine.Touch { position = new Vector2(x, 0), phase = phase } };
		}

		public static void Release() {
			Input.touches = new UnityEngine.Touch[0];
		}

		public static void PressKey(KeyCode key) {
			Input.keysDown.Add(key);
		}

		/// <summary>A click at x, y in GUI coordinates, seen by the next frame's OnGUI.</summary>
		public static void ClickGUI(float x, float y) {
			GUI.click = new Vector2(x, y);
		}

		/// <summary>Two colliders start to overlap: each side hears OnTriggerEnter2D with the other.</summary>
		public static void Contact(GameObject a, GameObject b) {
			Send(a, b.GetComponent<Collider2D>());
			Send(b, a.GetComponent<Collider2D>());
		}

		/// <summary>A new start: every object destroyed, PlayerPrefs, time, input and logs cleared.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null) {
					Destroy(go);
				}
			}
			PlayerPrefs.DeleteAll();
			Time.timeScale = 1;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Release();
			Input.keysDown.Clear();
			GUI.click = null;
			Logged.Clear();
		}

		static void Send(GameObject target, Collider2D other) {
			if (other == null || !target.activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToArray()) {
				if (Alive(b)) {
					Call(b, "OnTriggerEnter2D", other);
				}
			}
		}

		static List<MonoBehaviour> Live() {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList();
		}

		static bool Alive(Component c) {
			return !c.destroyed && c.gameObject.activeInHierarchy;
		}

		static void Call(Component c, string message, params object[] args) {
			string key = c.GetType().FullName + "." + message;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) {
				return;
			}
			try {
				m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Wake(Component c) {
			if (!building && !c.awoken && Alive(c)) {
				c.awoken = true;
				Call(c, "Awake");
			}
		}

		internal static void AwakeTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				Wake(c);
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				AwakeTree(child.gameObject);
			}
		}

		internal static void Destroy(Object obj) {
			if (obj.destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			if (ReferenceEquals(go, null)) {
				Kill((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				Destroy(child.gameObject);
			}
			foreach (Component c in go.components.ToArray()) {
				Kill(c);
			}
			go.destroyed = true;
			objects.Remove(go);
			go.transform.SetParent(null);
		}

		static void Kill(Component c) {
			if (c.destroyed) {
				return;
			}
			c.destroyed = true;
			if (c.awoken) {
				Call(c, "OnDestroy");
			}
		}

		/// <summary>
		/// Copies the object's GameObject with its children and components; references that point
		/// into the original point into the copy, and button listeners added at run time are not
		/// copied.
		/// </summary>
		internal static T Clone<T>(T original) where T : Object {
			GameObject src = (original as GameObject) ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (Object o in map.Values.ToArray()) {
				if (o is Component && !(o is Transform)) {
					Remap(o, map);
				}
			}
			AwakeTree(copy);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name) { tag = src.tag };
			go.SetActive(src.activeSelf);
			go.transform.position = src.transform.position;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components) {
				if (!(c is Transform) && !c.destroyed) {
					Component k = (Component)c.RawCopy();
					k.awoken = k.started = false;
					MonoBehaviour b = k as MonoBehaviour;
					if (b != null) {
						b.routines = new List<Coroutine>();
					}
					go.Attach(k);
					map[c] = k;
				}
			}
			foreach (Transform child in src.transform.children) {
				CloneTree(child.gameObject, map).transform.SetParent(go.transform);
			}
			return go;
		}

		static void Remap(Object target, Dictionary<Object, Object> map) {
			for (Type t = target.GetType(); t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(target);
					Object mapped;
					Array array = value as Array;
					if (value is Object && map.TryGetValue((Object)value, out mapped)) {
						f.SetValue(target, mapped);
					} else if (value is UnityEvent) {
						f.SetValue(target, new UnityEvent());
					} else if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
						Array copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++) {
							Object item = copy.GetValue(i) as Object;
							if (item is Object && map.TryGetValue(item, out mapped)) {
								copy.SetValue(mapped, i);
							}
						}
						f.SetValue(target, copy);
					}
				}
			}
		}
	}
}
