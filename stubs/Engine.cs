// Stand-in for the game engine's object model (UnityEngine): objects, components, messages and the
// frame loop. Not an engine: it keeps objects and calls the scripts' messages as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type t) { type = t; }
	}

	public class Object
	{
		string _name;
		internal bool _destroyed;
		internal virtual bool IsDestroyed => _destroyed;
		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.IsDestroyed, bn = ReferenceEquals(b, null) || b.IsDestroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Host.Clone(go);
			return original is GameObject ? copy : copy.GetComponent(original.GetType());
		}
		public static void Destroy(Object o) { Host.pendingDestroy.Add(o); }
		public static void DestroyImmediate(Object o) { Host.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? ((Component)o).gameObject).keep = true; }
		public static Object FindObjectOfType(Type t)
		{
			foreach (GameObject g in Host.objects.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (t.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep;
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when a tag is not
		/// defined for the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, GameObject parent)
		{
			this.name = name;
			Host.objects.Add(this);
			transform = new Transform();
			Attach(transform);
			if (parent != null) transform.parent = parent.transform;
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => !_destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get { return activeInHierarchy; } set { SetActive(value, false); } }
		public void SetActiveRecursively(bool state) { SetActive(state, true); }
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		IEnumerable<GameObject> Tree() { yield return this; foreach (Transform t in transform.children.ToArray()) foreach (GameObject g in t.gameObject.Tree()) yield return g; }

		void SetActive(bool state, bool recursive)
		{
			List<GameObject> tree = Tree().ToList();
			List<GameObject> was = tree.Where(g => g.activeInHierarchy).ToList();
			foreach (GameObject g in recursive ? tree : new List<GameObject> { this }) g.activeSelf = state;
			foreach (GameObject g in tree)
				if (g.activeInHierarchy && !was.Contains(g)) Host.Activated(g);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(t);
			// as the engine's serialiser leaves them: public arrays empty and strings blank, never null
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null && f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.GetValue(c) == null && f.FieldType == typeof(string)) f.SetValue(c, "");
			Attach(c);
			if (activeInHierarchy && !Host.building) Host.Awaken(c);
			return c;
		}
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c._destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c._destroyed); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			// In this stub, a message that no component has does nothing; Unity's SendMessage by
			// default logs an error when it finds no receiver.
			foreach (Component c in components.ToArray())
				if (c is Behaviour) Host.Call(c, methodName, value == null ? new object[0] : new[] { value });
		}

		public static GameObject Find(string name) { return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal override bool IsDestroyed => _destroyed || gameObject == null || gameObject._destroyed;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Camera camera => gameObject.camera;
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool awoken, started;
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = p;
			}
		}
		public Vector3 position
		{
			// Here the position is just the parent's position plus the local offset, ignoring the
			// parent's rotation and scale, which Unity's Transform applies.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
		public void Translate(Vector3 v) { position += rotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	}

	/// <summary>
	/// The host's side of the engine: the object list, the frame loop, scene loads and messages.
	/// </summary>
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		static List<GameObject> visible = new List<GameObject>();
		internal static bool building;
		internal static int levelToLoad = -1;
		public static Action<int> sceneBuilder;
		public static bool quitRequested;
		public static List<string> log = new List<string>();

		/// <summary>Back to an empty world, as at the program's start: the preferences are read again from their file.</summary>
		public static void Reset()
		{
			objects.Clear(); pendingDestroy.Clear(); visible.Clear(); log.Clear();
			levelToLoad = -1; quitRequested = false; building = false;
			Time.time = 0; Time.deltaTime = 0;
			Application.loadedLevel = 0; Application.platform = RuntimePlatform.WindowsPlayer;
			Screen.width = 480; Screen.height = 320;
			Input.Clear(); PlayerPrefs.Forget(); Random.seed = 1;
			global::GameCenterBinding.authenticated = false; global::GameCenterBinding.scores.Clear(); global::GameCenterBinding.achievements.Clear();
		}

		public static void Log(string line) { log.Add(line); Console.WriteLine(line); }

		/// <summary>Builds a scene as the engine loads one: Awake and OnEnable wait until the builder returns.</summary>
		public static void Build(Action builder)
		{
			building = true;
			try { builder(); }
			finally { building = false; }
			foreach (GameObject g in objects.ToArray())
				if (g.activeInHierarchy)
				{
					foreach (Component c in g.components.ToArray()) Awaken(c);
					visible.Add(g);
				}
		}

		public static void LoadLevelNow(int level)
		{
			foreach (GameObject g in objects.ToArray())
				if (!Kept(g)) DestroyNow(g);
			Application.loadedLevel = level;
			Build(() => sceneBuilder(level));
		}
		static bool Kept(GameObject g) { return g.keep || (g.transform.parent != null && Kept(g.transform.parent.gameObject)); }

		public static IEnumerable<GameObject> ActiveObjects() { return objects.ToArray().Where(g => g.activeInHierarchy); }

		public static IEnumerable<Behaviour> Behaviours()
		{
			return ActiveObjects().SelectMany(g => g.components.OfType<Behaviour>()).ToList();
		}

		/// <summary>One frame: physics step and trigger stays, Start, Update, LateUpdate, then destroys and a scene load.</summary>
		public static void Frame(float delta)
		{
			Time.deltaTime = delta;
			Time.time += delta;
			// FixedUpdate runs once per frame with the frame's delta, and in a script's first
			// frame it runs before Start. Unity steps it at a fixed interval, possibly several
			// times or not at all in a frame, and only after Start.
			foreach (Behaviour b in Behaviours()) if (Alive(b)) Call(b, "FixedUpdate");
			Physics.TriggerStays();
			foreach (Behaviour b in Behaviours()) if (Alive(b) && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (Behaviour b in Behaviours()) if (Alive(b)) Call(b, "Update");
			foreach (Behaviour b in Behaviours()) if (Alive(b)) Call(b, "LateUpdate");
			Render();
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			Input.EndFrame();
			if (levelToLoad >= 0) { int l = levelToLoad; levelToLoad = -1; LoadLevelNow(l); }
		}
		static bool Alive(Behaviour b) { return !b.IsDestroyed && b.gameObject.activeInHierarchy; }

		internal static void Awaken(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || !Alive(b)) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			Call(b, "OnEnable");
		}

		internal static void Activated(GameObject g)
		{
			if (building) return;
			foreach (Component c in g.components.ToArray()) Awaken(c);
			visible.Add(g);
		}

		/// <summary>The render step: OnBecameVisible to each object with a Renderer that became active.</summary>
		static void Render()
		{
			// OnBecameVisible goes to each object with a Renderer in the frame it becomes active,
			// whatever any camera sees. Unity sends it when a renderer comes into some camera's
			// view.
			foreach (GameObject g in visible.ToArray())
				if (g.activeInHierarchy && g.renderer != null)
					foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
					{
						if (!b.started) { b.started = true; Call(b, "Start"); }
						Call(b, "OnBecameVisible");
					}
			visible.Clear();
		}

		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		/// <summary>Calls a message by name, private or public, as the engine does; false when the script has none.</summary>
		public static bool Call(Component c, string name, params object[] args)
		{
			var key = (c.GetType(), name, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return false;
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}

		internal static void DestroyNow(Object o)
		{
			if (o is GameObject g)
			{
				foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				g._destroyed = true;
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				c._destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		/// <summary>Instantiate: the object with its children and components, references into the copy pointed at the copies.</summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			foreach (Component c in map.Values.OfType<Component>())
				foreach (FieldInfo f in Fields(c.GetType()))
				{
					object v = f.GetValue(c);
					if (v is Object ov && map.TryGetValue(ov, out Object nv)) f.SetValue(c, nv);
					else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					{
						Array na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++)
							if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) na.SetValue(ne, i);
						f.SetValue(c, na);
					}
				}
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			if (copy.activeInHierarchy) foreach (GameObject g in map.Values.OfType<GameObject>()) Activated(g);
			return copy;
		}

		/// <summary>The instance fields of a component's own classes, below Component.</summary>
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static GameObject CopyTree(GameObject original, GameObject parent, Dictionary<Object, Object> map)
		{
			// Every copied child gets "(Clone)" added to its name here, whereas Unity adds it only
			// to the root of the copy.
			GameObject copy = new GameObject(original.name + "(Clone)", parent) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			foreach (Component c in original.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				// All instance fields are copied, private ones included, and arrays of plain
				// values stay shared with the original. Unity copies only serialized fields and
				// gives the copy its own arrays.
				foreach (FieldInfo f in Fields(c.GetType()))
					f.SetValue(n, f.GetValue(c));
				if (n is Behaviour b) { b.awoken = false; b.started = false; }
				if (n is Renderer r) r.material = new Material { color = r.material.color };
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in original.transform.children.ToArray()) CopyTree(t.gameObject, copy, map);
			return copy;
		}
	}
}
