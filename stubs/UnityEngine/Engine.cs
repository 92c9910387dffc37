// Stand-in for the Unity engine, not the engine: the objects, components and the frame loop
// (Engine.Frame) that src/ relies on, and what host/ needs to build a scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class SerializeField : System.Attribute {}

	public class Object {
		public string name;

		// Clones a prefab with its components (not its children) into the scene.
		public static Object Instantiate(Object original) {
			GameObject prefab = (GameObject)original;
			GameObject go = new GameObject(prefab.name);
			go.tag = prefab.tag;
			go.layer = prefab.layer;
			foreach (Component c in prefab.components.Where(c => !(c is Transform))) {
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				go.components.Add(copy);
			}
			return go;
		}
		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) { Engine.destroyed.Add((GameObject)obj); }
		// No scene is unloaded here, so every object is kept already.
		public static void DontDestroyOnLoad(Object target) {}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		internal bool gone;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		// As in the engine, a destroyed object can't be used.
		public void SetActive(bool value) {
			if (gone) throw new System.InvalidOperationException(name + " has been destroyed");
			activeSelf = value;
		}
		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() where T : class { return components.OfType<T>().ToArray(); }
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		// Finds active objects only.
		public static GameObject Find(string name) { return Engine.objects.Find(o => o.name == name && o.activeInHierarchy); }
		// Calls the named method, private ones too, on each behaviour of this object that has it.
		public void SendMessage(string methodName, params object[] args) {
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) {
				Engine.Call(b, methodName, args);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	// No rotation, and scale reaches no child: a child's position is its parent's plus its own.
	public class Transform : Component, IEnumerable {
		private Transform parentTR;
		private readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1F, 1F, 1F);

		public Vector3 position {
			get { return parentTR == null ? localPosition : parentTR.position + localPosition; }
			set { localPosition = parentTR == null ? value : value - parentTR.position; }
		}
		public Transform parent {
			get { return parentTR; }
			set {
				parentTR?.children.Remove(this);
				parentTR = value;
				value?.children.Add(this);
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public void DetachChildren() { children.ToList().ForEach(c => c.parent = null); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public static class Resources {
		private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// Scene setup registers the placeholders; a prefab leaves the scene, as assets are not in it.
		public static void Add(string path, Object asset) {
			assets[path] = asset;
			Engine.objects.Remove(asset as GameObject);
		}
		public static void Clear() { assets.Clear(); }
		public static Object Load(string path) { return assets.GetValueOrDefault(path); }
		public static T[] LoadAll<T>(string path) where T : Object {
			return assets.Where(a => a.Key.StartsWith(path)).Select(a => a.Value).OfType<T>().ToArray();
		}
	}

	public static class Application {
		// The level asked for last: there are no scene files here.
		public static string loadedLevelName;
		public static void LoadLevel(string name) { loadedLevelName = name; }
	}

	// The frame loop, one call a frame, shared by host/ and the tests.
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroyed = new List<GameObject>();

		// An empty scene and the state of a fresh launch.
		public static void Reset() {
			objects.Clear();
			destroyed.Clear();
			Resources.Clear();
			Random.seed = 1;
			Input.touches = new Touch[0];
			Input.axes.Clear();
			Input.buttons.Clear();
			Input.mouseDown = false;
			Application.loadedLevelName = null;
		}

		// Start once before a behaviour's first Update, Update for enabled behaviours on active objects,
		// then the destroys.
		public static void Frame() {
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && Live(b))) {
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started && Live(b))) {
				Call(b, "Update");
			}
			Input.mouseDown = false;
			foreach (GameObject go in destroyed) {
				go.transform.parent = null;
				go.gone = true;
				objects.Remove(go);
			}
			destroyed.Clear();
		}

		internal static void Call(object target, string methodName, params object[] args) {
			target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
		}

		private static List<MonoBehaviour> Behaviours() {
			return objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
		}

		private static bool Live(MonoBehaviour b) { return b.enabled && b.gameObject.activeInHierarchy; }
	}
}
