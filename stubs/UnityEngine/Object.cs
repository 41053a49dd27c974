// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Instantiate clones with MemberwiseClone rather than Unity's serialization. Private and
	/// non-serialized fields therefore keep the original's values, and lists or other references
	/// that are not Objects stay shared with the original. Only fields holding an Object or an
	/// Object[] are pointed at the copies. Destroy takes effect at the end of the host's Step.
	/// </summary>
	public class Object {
		internal bool dead;
		string nm;
		public virtual string name { get { return nm; } set { nm = value; } }

		static bool Null(Object o) { return (object)o == null || o.dead; }
		public static bool operator ==(Object a, Object b) { return Null(a) ? Null(b) : !Null(b) && (object)a == b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Null(o); }
		internal Object Clone() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Make(original, null); }
		/// <summary>
		/// The rotation argument is ignored, so the copy keeps the original's euler angles, where
		/// Unity gives it the rotation passed in.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Make(original, position); }

		// A GameObject (or a component's GameObject) is copied with its children; references inside the copy are remapped.
		static Object Make(Object o, Vector3? pos) {
			if (Null(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject g = o is Component oc ? oc.go : o as GameObject;
			if ((object)g == null) { Object a = o.Clone(); a.name = o.name + "(Clone)"; return a; }
			var map = new Dictionary<object, object>();
			var made = new List<Component>();
			GameObject copy = g.Copy(null, map, made);
			copy.name = g.name + "(Clone)";
			copy.transform.position = pos ?? g.transform.position;
			foreach (Component k in made) Remap(k, map);
			foreach (Component k in made) if (k is MonoBehaviour b) Host.Born(b);
			return (Object)map[o];
		}

		static void Remap(object k, Dictionary<object, object> map) {
			for (Type t = k.GetType(); t.Namespace != "UnityEngine"; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(k), n;
					if (v is Object && map.TryGetValue(v, out n)) {
						f.SetValue(k, n);
					} else if (v is Object[] a) {
						a = (Object[])a.Clone();
						for (int i = 0; i < a.Length; i++) if (a[i] is not null && map.TryGetValue(a[i], out n)) a[i] = (Object)n;
						f.SetValue(k, a);
					}
				}
			}
		}

		// Active scene objects (and their components) of a type, in creation order; the host lists and addresses objects with it.
		public static Object[] FindObjectsOfType(Type type) {
			var l = new List<Object>();
			foreach (GameObject g in Host.objs) {
				if (!g.Live) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			return l.ToArray();
		}

		public static void Destroy(Object obj) { if (!Null(obj)) Host.doomed.Add(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject g = target is Component c ? c.go : target as GameObject;
			if ((object)g != null) g.transform.root.go.keep = true;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		internal bool prefab, keep, act = true;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab) {
			this.name = name;
			this.prefab = prefab;
			comps.Add(new Transform { go = this });
			Host.objs.Add(this);
		}

		internal bool InScene { get { return !dead && !transform.root.go.prefab; } }
		internal bool Live { get { return InScene && activeInHierarchy; } }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)comps[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeSelf { get { return act; } }
		public bool activeInHierarchy { get { return act && (transform.p == null || transform.p.go.activeInHierarchy); } }
		/// <summary>
		/// Unlike Unity, changing the active state sends no OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) { act = value; }

		public static GameObject Find(string name) {
			// Only whole names are compared, so a path such as "Parent/Child", which Unity follows
			// through the hierarchy, finds nothing here.
			foreach (GameObject g in Host.objs) if (g.Live && g.name == name) return g;
			return null;
		}

		public T GetComponent<T>() {
			foreach (Component c in comps) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type) { return comps.Find(c => type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return comps.Find(c => c.GetType().Name == type); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string type) {
			return AddComponent(Array.Find(typeof(GameObject).Assembly.GetTypes(), t => t.Name == type && typeof(Component).IsAssignableFrom(t)));
		}
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour b && InScene) Host.Born(b);
			return c;
		}

		public void SendMessage(string methodName, object value = null) {
			bool found = false;
			foreach (Component c in comps.ToArray()) found |= Host.Call(c, methodName, value);
			if (!found) Host.Print("[error] SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject Copy(Transform parent, Dictionary<object, object> map, List<Component> made) {
			var g = (GameObject)MemberwiseClone();
			g.comps = new List<Component>();
			g.prefab = g.keep = false;
			map[this] = g;
			Host.objs.Add(g);
			foreach (Component c in comps) {
				var k = (Component)c.Clone();
				k.go = g;
				if (k is MonoBehaviour b) b.started = false;
				g.comps.Add(k);
				map[c] = k;
				made.Add(k);
			}
			Transform t = g.transform;
			t.p = parent;
			t.kids = new List<Transform>();
			if (parent != null) parent.kids.Add(t);
			foreach (Transform kid in transform.kids) kid.go.Copy(t, map, made);
			return g;
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.renderer; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
	}

	// Positions and scales go through the parent chain; rotation is kept as euler angles and does not move anything.
	public class Transform : Component, IEnumerable {
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get; set; }
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 position {
			get { return p == null ? lp : p.position + Vector3.Scale(p.lossyScale, lp); }
			set {
				if (p == null) { lp = value; return; }
				Vector3 d = value - p.position, s = p.lossyScale;
				lp = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform parent {
			get { return p; }
			set {
				Vector3 w = position;
				if (p != null) p.kids.Remove(this);
				p = value;
				if (p != null) p.kids.Add(this);
				// World position is kept but localScale is left unchanged, so the world scale
				// follows the new parent, whereas Unity's parent setter keeps world scale too.
				position = w;
			}
		}
		public Transform root { get { return p == null ? this : p.root; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		/// <summary>
		/// Only direct children are searched, by exact name; Unity's Transform.Find also follows
		/// paths like "a/b".
		/// </summary>
		public Transform Find(string name) { return kids.Find(k => k.name == name); }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { localEulerAngles += new Vector3(xAngle, yAngle, zAngle); }
		public void Translate(Vector3 translation) { position += translation; }
	}
}
