// Stand-in for the Unity engine's player loop (UnityEngine): scenes, frames, messages, physics, coroutines; driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Each Step is one 0.02 s frame, run in this order: pending Start calls, FixedUpdate, gravity
	/// on every Rigidbody2D (velocity and position only, since nothing ever collides), trigger
	/// checks, Update, due coroutines, and last the Destroys and scene load queued during the
	/// frame. Unlike Unity, FixedUpdate runs exactly once per Update, and time moves only when Run
	/// or Step is called.
	/// </summary>
	public static class Host {
		class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float wait; }

		public static Action<string> Print = Console.WriteLine;
		public static string CurrentScene { get; private set; }
		internal static List<GameObject> objs = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static string queued;
		static List<MonoBehaviour> toAwake = new List<MonoBehaviour>(), toStart = new List<MonoBehaviour>();
		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static bool building;
		static int frame;

		public static void Reset() {
			foreach (GameObject g in objs) Bury(g.transform);
			objs.Clear(); doomed.Clear(); toAwake.Clear(); toStart.Clear(); routines.Clear(); scenes.Clear(); touching.Clear();
			queued = CurrentScene = null;
			building = false;
			frame = 0;
			Input.Reset();
			PlayerPrefs.Forget();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Every root not kept with DontDestroyOnLoad goes; the scene's objects get Awake once all are built.
		public static void LoadScene(string name) {
			Action build = scenes[name];
			foreach (GameObject g in objs.ToArray()) if (g.transform.p == null && !g.keep) Kill(g);
			objs.RemoveAll(g => g.dead);
			CurrentScene = name;
			building = true;
			try { build(); } finally { building = false; }
			foreach (MonoBehaviour b in toAwake.ToArray()) if (b.go.InScene) Call(b, "Awake");
			toAwake.Clear();
		}

		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		public static void Run(float seconds) {
			for (int n = (int)Math.Round(seconds / 0.02); n > 0; n--) Step();
		}

		public static void Step() {
			for (bool ran = true; ran;) {
				ran = false;
				foreach (MonoBehaviour b in toStart.ToArray()) {
					if (b.dead) toStart.Remove(b);
					else if (b.enabled && b.go.Live) { toStart.Remove(b); b.started = true; Call(b, "Start"); ran = true; }
				}
			}
			frame++;
			Each("FixedUpdate");
			float dt = Time.deltaTime;
			foreach (Rigidbody2D r in All<Rigidbody2D>()) {
				r.velocity += new Vector2(0, -9.81f * r.gravityScale * dt);
				r.transform.position += (Vector3)(r.velocity * dt);
			}
			Triggers();
			Each("Update");
			List<Routine> waiting = routines;
			routines = new List<Routine>();
			foreach (Routine r in waiting) {
				if (r.owner.dead) continue;
				if (frame > r.frame && (frame - r.frame) * 0.02 + 1e-4 >= r.wait) Advance(r); else routines.Add(r);
			}
			List<Object> d = doomed;
			doomed = new List<Object>();
			foreach (Object o in d) {
				if (o is GameObject g) { Kill(g); continue; }
				o.dead = true;
				if (o is Component c) c.go.comps.Remove(c);
			}
			objs.RemoveAll(g => g.dead);
			Input.EndFrame();
			if (queued != null) {
				string n = queued;
				queued = null;
				Print("[scene] " + n);
				LoadScene(n);
			}
		}

		internal static void Born(MonoBehaviour b) {
			// Awake comes at once even if the object is inactive, while Unity holds it back until
			// the object is activated.
			if (building) toAwake.Add(b); else Call(b, "Awake");
			toStart.Add(b);
		}

		static void Kill(GameObject g) {
			Transform t = g.transform;
			if (t.p != null) t.p.kids.Remove(t);
			Bury(t, true);
		}

		// OnDestroy goes to each behaviour of an object that a scene change or Destroy removes.
		static void Bury(Transform t, bool tell = false) {
			t.go.dead = true;
			foreach (Component c in t.go.comps) {
				if (tell && c is MonoBehaviour && !c.dead) Call(c, "OnDestroy");
				c.dead = true;
			}
			foreach (Transform k in t.kids) Bury(k, tell);
		}

		static List<T> All<T>() {
			var l = new List<T>();
			foreach (GameObject g in objs) if (g.Live) foreach (Component c in g.comps) if (c is T t) l.Add(t);
			return l;
		}

		static void Each(string message) {
			foreach (GameObject g in objs.ToArray())
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour b && b.started && b.enabled && !b.dead && g.Live) Call(b, message);
		}

		// OnTriggerEnter2D goes to every behaviour of both objects when two enabled colliders start to overlap.
		static void Triggers() {
			// Unlike Unity, neither a Rigidbody2D nor a trigger flag is needed for the message,
			// and no OnTriggerStay2D or OnTriggerExit2D is ever sent.
			List<Collider2D> cs = All<Collider2D>().FindAll(c => c.enabled);
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Count; i++) {
				for (int j = i + 1; j < cs.Count; j++) {
					Collider2D a = cs[i], b = cs[j];
					if (a.go == b.go || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (Component c in a.go.comps.ToArray()) if (c is MonoBehaviour) Call(c, "OnTriggerEnter2D", b);
					foreach (Component c in b.go.comps.ToArray()) if (c is MonoBehaviour) Call(c, "OnTriggerEnter2D", a);
				}
			}
			touching = now;
		}

		static bool Overlap(Collider2D a, Collider2D b) {
			if (b is CircleCollider2D) { Collider2D t = a; a = b; b = t; }
			Vector2 d = a.Centre - b.Centre, h = b.Half;
			if (a is CircleCollider2D ca) {
				if (b is CircleCollider2D cb) return d.magnitude < ca.Radius + cb.Radius;
				return (d - new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y))).magnitude < ca.Radius;
			}
			h += a.Half;
			return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			Advance(new Routine { owner = owner, body = body });
			return new Coroutine();
		}

		// Runs to the next yield; WaitForSeconds waits that long, anything else one frame.
		static void Advance(Routine r) {
			try {
				if (!r.body.MoveNext()) return;
			} catch (Exception e) {
				Error(e);
				return;
			}
			r.frame = frame;
			r.wait = r.body.Current is WaitForSeconds w ? w.seconds : 0;
			routines.Add(r);
		}

		// A message is a method of that name (private too) taking nothing or one argument; a string argument is converted.
		internal static bool Call(Component target, string name, object arg = null) {
			var key = (target.GetType(), name, arg != null);
			if (!methods.TryGetValue(key, out MethodInfo m)) {
				for (Type t = target.GetType(); m == null && t.Namespace != "UnityEngine"; t = t.BaseType)
					foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == name && x.GetParameters().Length <= 1 && (m == null || x.GetParameters().Length == (arg != null ? 1 : 0))) m = x;
				methods[key] = m;
			}
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			try {
				m.Invoke(target, ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) });
			} catch (Exception e) {
				Error(e is TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}

		static object Convert(object arg, Type type) {
			if (!(arg is string s) || type.IsInstanceOfType(arg)) return arg;
			MethodInfo op = type.GetMethod("op_Implicit", new[] { typeof(string) });
			return op != null ? op.Invoke(null, new object[] { s }) : System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
		}

		// As in Unity, an exception in a script is reported and the frame goes on.
		static void Error(Exception e) {
			Print("[error] " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());
		}
	}
}
