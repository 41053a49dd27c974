// Stand-in for the Unity engine's services (UnityEngine): Time, Input, Debug, PlayerPrefs, Resources, Application, WWW, coroutine yields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// deltaTime is always 0.02, where Unity's varies from frame to frame. Application always
	/// reports no network, and ExternalEval and ExternalCall print their script as an "[external]"
	/// line instead of running it in a browser page.
	/// </summary>
	public static class Time {
		public static float deltaTime { get { return 0.02f; } }
	}

	// The host sets keys and buttons between frames; "up" and "down" compare with the previous frame.
	public static class Input {
		static HashSet<string> keys = new HashSet<string>(), was = new HashSet<string>();
		static HashSet<int> buttons = new HashSet<int>(), wasButtons = new HashSet<int>();
		public static int touchCount { get; set; }
		public static bool anyKey { get { return keys.Count + buttons.Count > 0; } }
		public static bool GetKeyUp(string name) { return was.Contains(name.ToLower()) && !keys.Contains(name.ToLower()); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button) && !wasButtons.Contains(button); }

		public static void SetKey(string key, bool down) {
			if (down) keys.Add(key.ToLower()); else keys.Remove(key.ToLower());
		}
		public static void SetMouseButton(int button, bool down) {
			if (down) buttons.Add(button); else buttons.Remove(button);
		}
		internal static void EndFrame() {
			was = new HashSet<string>(keys);
			wasButtons = new HashSet<int>(buttons);
		}
		internal static void Reset() {
			keys.Clear(); was.Clear(); buttons.Clear(); wasButtons.Clear();
			touchCount = 0;
		}
	}

	public static class Debug {
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
	}

	// Kept in memory, loaded lazily from FilePath and written back to it on every change (JSON).
	public static class PlayerPrefs {
		internal class Store {
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;
		static string path;
		public static string FilePath { get { return path; } set { path = value; store = null; } }
		static Store D {
			get {
				if (store == null) store = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				return store;
			}
		}
		internal static void Forget() { store = null; }

		/// <summary>
		/// While FilePath is null nothing is written, so values last only until Reset or a new
		/// FilePath clears the store; Unity keeps saved prefs across runs.
		/// </summary>
		public static void Save() { if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(D)); }
		static bool Remove(string key) { return D.Ints.Remove(key) | D.Floats.Remove(key) | D.Strings.Remove(key); }
		static void Set<T>(Dictionary<string, T> d, string key, T value) {
			if (d.TryGetValue(key, out T old) && Equals(old, value)) return;
			Remove(key);
			d[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(D.Ints, key, value); }
		public static void SetFloat(string key, float value) { Set(D.Floats, key, value); }
		public static void SetString(string key, string value) { Set(D.Strings, key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return D.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return D.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return D.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return D.Ints.ContainsKey(key) || D.Floats.ContainsKey(key) || D.Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Remove(key)) Save(); }
		public static void DeleteAll() { store = new Store(); Save(); }
	}

	// Assets are files under <output>/Resources/<path>.<ext>; each file gives one asset, loaded once.
	public static class Resources {
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		public static T Load<T>(string path) where T : Object { return Find(path, typeof(T)) as T; }
		public static Object Load(string path) { return Find(path, typeof(Object)); }

		static Object Find(string path, Type type) {
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*")) {
				if (!cache.TryGetValue(f, out Object o)) {
					string ext = Path.GetExtension(f).ToLower();
					o = ext == ".json" || ext == ".txt" ? new TextAsset { text = File.ReadAllText(f) } : ext == ".png" ? new Sprite()
						: ext == ".ogg" || ext == ".wav" ? new AudioClip() : ext == ".controller" ? new RuntimeAnimatorController() : null;
					if ((object)o != null) o.name = Path.GetFileNameWithoutExtension(f);
					cache[f] = o;
				}
				if (type.IsInstanceOfType(o)) return o;
			}
			return null;
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		public static void LoadLevel(string name) { Host.queued = name; }
		public static string loadedLevelName { get { return Host.CurrentScene; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static void ExternalEval(string script) { Host.Print("[external] " + script); }
		public static void ExternalCall(string functionName, params object[] args) {
			Host.Print("[external] " + functionName + "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
		}
	}

	// There is no network here: a request is done at once and fails.
	public class WWW {
		public WWW(string url) { error = "Cannot reach " + url + ": no network"; }
		public string text { get { return ""; } }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine { }

	public class UnityException : Exception {
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
