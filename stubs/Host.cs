// Stand-in for the Unity player: the host's side of the engine. It keeps the loaded scene, runs
// frames (starts, updates, physics, coroutines, invokes, end of frame, destroys, scene loads),
// hands input to the scripts for one frame, pauses, resumes and quits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		internal class Pending { public MonoBehaviour target; public string method; public double due; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static bool building;
		static string sceneToLoad;
		internal static bool quitRequested;

		internal static double time;
		internal static float deltaTime;
		internal static long frame;
		internal static float timeScale = 1;
		public const float frameSeconds = 1f / 60f;

		/// <summary>The phone's clock: the machine's clock at start, then 1/60 s a frame.</summary>
		public static DateTime deviceClock;
		public static string dataFolder = "save";
		public static string sceneName { get; private set; }
		public static bool paused { get; private set; }
		public static bool quit { get; private set; }
		/// <summary>Exceptions that scripts threw; the engine reports them and goes on.</summary>
		public static readonly List<Exception> errors = new List<Exception>();

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Takes the object and its children out of the scene; with a path, Resources finds it.</summary>
		public static GameObject RegisterPrefab(GameObject prefab, string path = null) {
			foreach (GameObject g in tree(prefab)) {
				g.inScene = false;
				objects.Remove(g);
				foreach (Component c in g.components) { awakeQueue.Remove(c as MonoBehaviour); startQueue.Remove(c as MonoBehaviour); }
			}
			if (path != null) prefabs[path] = prefab;
			return prefab;
		}

		/// <summary>Resets the engine, loads the player's data from the folder and loads the first scene.</summary>
		public static void Start(string folder, string firstScene) {
			objects.Clear(); awakeQueue.Clear(); startQueue.Clear(); destroyQueue.Clear();
			coroutines.Clear(); invokes.Clear(); prefabs.Clear(); errors.Clear();
			time = 0; deltaTime = 0; frame = 0; timeScale = 1;
			quitRequested = false; quit = false; paused = false; sceneToLoad = null;
			deviceClock = DateTime.Now;
			dataFolder = folder;
			Directory.CreateDirectory(folder);
			Input.reset();
			PlayerPrefs.load();
			ServiceState.reset();
			load(firstScene);
		}

		public static void Frame() {
			if (quit) return;
			frame++;
			// Each frame lasts exactly 1/60 s times timeScale, unlike Unity, where deltaTime
			// follows the real frame time.
			deltaTime = frameSeconds * timeScale;
			time += deltaTime;
			deviceClock = deviceClock.AddSeconds(frameSeconds);
			Input.beginFrame();

			while (startQueue.Count > 0) {
				MonoBehaviour mb = startQueue[0];
				startQueue.RemoveAt(0);
				if (mb.destroyed || mb.started) continue;
				mb.started = true;
				mb.send("Start");
			}
			// Only Update is sent here. This stub sends no FixedUpdate or LateUpdate, both of
			// which Unity also calls.
			foreach (GameObject g in objects.ToArray()) {
				foreach (Component c in g.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.started && !mb.destroyed) mb.send("Update");
				}
			}
			// Physics steps once per frame after the Updates, while Unity steps it at its fixed
			// timestep before Update.
			Physics2D.step(deltaTime);
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || c.atEndOfFrame) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				bool ready = c.resumeTime >= 0 ? time >= c.resumeTime - 1e-6 : frame >= c.resumeFrame;
				if (ready) step(c);
			}
			foreach (Pending p in invokes.ToArray()) {
				if (time < p.due - 1e-6) continue;
				invokes.Remove(p);
				if (!p.target.destroyed) p.target.send(p.method);
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || !c.atEndOfFrame || c.owner.destroyed) continue;
				c.atEndOfFrame = false;
				step(c);
			}
			Object[] toDestroy = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in toDestroy) destroy(o);
			coroutines.RemoveAll(c => c.done);
			Input.endFrame();
			if (sceneToLoad != null) load(sceneToLoad);
			if (quitRequested) Quit();
		}

		/// <summary>Runs the frames of that many seconds; while paused only the device clock moves.</summary>
		public static void Run(float seconds) {
			if (paused) { deviceClock = deviceClock.AddSeconds(seconds); return; }
			int frames = (int)Math.Round(seconds / frameSeconds);
			for (int i = 0; i < frames && !quit; i++) Frame();
		}

		public static void Press(string key) { Input.press(key); }
		public static void MouseDown(Vector2 pixels) { Input.mouse(pixels, true); }
		public static void MouseUp(Vector2 pixels) { Input.mouse(pixels, false); }

		public static void Pause() { paused = true; broadcast("OnApplicationPause", true); }
		public static void Resume() { paused = false; broadcast("OnApplicationPause", false); }

		public static void Quit() {
			if (quit) return;
			broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
			quit = true;
		}

		internal static void requestScene(string name) { sceneToLoad = name; }

		static void broadcast(string message, params object[] args) {
			foreach (GameObject g in objects.ToArray()) sendAll(g, message, args);
		}

		// A message to every behaviour on the object.
		internal static void sendAll(GameObject g, string message, params object[] args) {
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) mb.send(message, args);
			}
		}

		static void load(string name) {
			sceneToLoad = null;
			foreach (GameObject g in objects.ToArray()) destroy(g);
			objects.Clear(); awakeQueue.Clear(); startQueue.Clear(); coroutines.Clear(); invokes.Clear();
			if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene named " + name);
			sceneName = name;
			building = true;
			try { scenes[name](); } finally { building = false; }
			MonoBehaviour[] built = awakeQueue.ToArray();
			awakeQueue.Clear();
			foreach (MonoBehaviour mb in built) awaken(mb);
		}

		internal static void add(GameObject g) {
			g.inScene = true;
			objects.Add(g);
		}

		// A new component: Awake at once, or when the scene is built; Start before its first Update.
		internal static void added(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !c.gameObject.inScene) return;
			if (building) awakeQueue.Add(mb); else awaken(mb);
		}

		static void awaken(MonoBehaviour mb) {
			if (mb.destroyed || mb.awoken) return;
			mb.awoken = true;
			mb.send("Awake");
			startQueue.Add(mb);
		}

		internal static void step(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Report(e);
				more = false;
			}
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.resumeTime = -1; c.atEndOfFrame = false;
			if (y is WaitForSeconds) c.resumeTime = time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) c.atEndOfFrame = true;
			else c.resumeFrame = frame + 1;
		}

		public static void Report(Exception e) {
			errors.Add(e);
			Console.Error.WriteLine("[exception] " + e);
		}

		/// <summary>Every component of that type on the live objects of the scene, in their order.</summary>
		public static List<T> FindAll<T>() where T : class {
			List<T> found = new List<T>();
			foreach (GameObject g in live()) foreach (Component c in g.components) if (c is T) found.Add(c as T);
			return found;
		}

		internal static IEnumerable<GameObject> live() {
			foreach (GameObject g in objects) if (!g.destroyed) yield return g;
		}

		static List<GameObject> tree(GameObject root) {
			List<GameObject> all = new List<GameObject> { root };
			for (int i = 0; i < all.Count; i++) foreach (Transform child in all[i].transform.children) all.Add(child.gameObject);
			return all;
		}

		/// <summary>
		/// Destroying sends no OnDisable or OnDestroy, which Unity sends. The same holds for
		/// objects removed by a scene load.
		/// </summary>
		static void destroy(Object o) {
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g == null) {
				Component c = (Component)o;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				stopCoroutines(c);
				return;
			}
			Transform parent = g.transform.parent;
			if (parent != null) parent.children.Remove(g.transform);
			foreach (GameObject member in tree(g)) {
				member.destroyed = true;
				objects.Remove(member);
				foreach (Component c in member.components) { c.destroyed = true; stopCoroutines(c); }
			}
		}

		static void stopCoroutines(Component c) {
			foreach (Coroutine co in coroutines) if (co.owner == c) co.done = true;
		}

		// Instantiate: the whole hierarchy and every serialized field; a field that points into the
		// original's hierarchy points at the copy's counterpart.
		internal static GameObject copy(GameObject source) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			GameObject root = cloneTree(source, null, map, made);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) copyFields(pair.Key, pair.Value, map);
			}
			foreach (Component c in made) added(c);
			return root;
		}

		static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made) {
			GameObject g = new GameObject();
			g.name = parent == null ? source.name + "(Clone)" : source.name;
			g.tag = source.tag;
			if (source.transform is RectTransform) g.AddComponent<RectTransform>();
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
				made.Add(n);
			}
			if (parent != null) {
				parent.children.Add(g.transform);
				g.transform.parentTransform = parent;
			}
			foreach (Transform child in source.transform.children) cloneTree(child.gameObject, g.transform, map, made);
			return g;
		}

		static void copyFields(Object from, Object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Readonly public fields are copied too, although Unity does not serialize
					// them.
					bool serialized = (f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0) || f.IsDefined(typeof(SerializeField), false);
					if (serialized) f.SetValue(to, remap(f.GetValue(from), map));
				}
			}
		}

		/// <summary>
		/// Only Unity objects and arrays are handled. A List or a plain serializable class instance
		/// stays the same reference in the copy, while Unity's Instantiate gives the copy its own.
		/// </summary>
		static object remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			Object mapped;
			if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) return mapped;
			Array array = value as Array;
			if (array == null) return value;
			Array clone = (Array)array.Clone();
			for (int i = 0; i < clone.Length; i++) clone.SetValue(remap(array.GetValue(i), map), i);
			return clone;
		}
	}
}
