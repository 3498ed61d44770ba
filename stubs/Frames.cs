// Stand-in for Unity's player loop (Time, SceneManager, lifecycle messages, Invoke and coroutines).
// Frames itself is the stand-in's own class, not Unity's: the host and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	/// Stand-in's own: plays Unity's part of running frames and loading scenes.
	public static class Frames {
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string sceneName;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Timer> timers = new List<Timer>();
		internal static string pendingLoad;
		internal static Dictionary<string, int> layers = new Dictionary<string, int>();
		static int building, frame;
		static double time;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Timer {
			internal MonoBehaviour owner;
			internal IEnumerator routine;
			internal string method;
			internal double due;
			internal int frame;
			internal bool dead;
		}

		/// Runs one frame: Start/Update, due Invokes and coroutines, physics, deferred Destroy, a pending scene load.
		public static void Step(float dt = 1f / 60f) {
			frame++;
			time += dt;
			Time.deltaTime = dt;
			Time.time = (float)time;
			Input.NextFrame();
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.on || b.destroyed) continue;
				if (!b.started) {
					b.started = true;
					Send(b, "Start");
					if (!b.on || b.destroyed) continue;
				}
				Send(b, "Update");
			}
			foreach (Timer t in timers.ToArray()) {
				if (t.dead) continue;
				if (t.owner == null || !t.owner.gameObject.activeInHierarchy) t.dead = true;
				else if (t.frame < frame && time >= t.due) {
					t.dead = true;
					if (t.routine == null) Send(t.owner, t.method);
					else Resume(t.owner, t.routine);
				}
			}
			timers.RemoveAll(t => t.dead);
			Physics2D.Step(dt);
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			if (pendingLoad != null) {
				string name = pendingLoad;
				pendingLoad = null;
				Load(name);
			}
		}

		/// Runs build; its objects get Awake/OnEnable only after it returns, as a loaded scene's do.
		public static void Build(Action build) {
			building++;
			try { build(); } finally { building--; }
			if (building == 0) foreach (MonoBehaviour b in behaviours.ToArray()) Sync(b);
		}

		/// A new root GameObject that is an asset: no messages, no Update, survives scene loads.
		public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

		/// Destroys the scene's objects now and builds scenes[name].
		public static void Load(string name) {
			foreach (GameObject o in objects.ToArray())
				if (!o.destroyed && !o.IsAsset && o.transform.m_parent is null) Kill(o);
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			timers.RemoveAll(t => t.owner == null);
			sceneName = name;
			Build(scenes[name]);
		}

		/// Live non-asset GameObjects in creation order.
		public static List<GameObject> SceneObjects() => objects.FindAll(o => !o.destroyed && !o.IsAsset);

		public static void SetKey(KeyCode key, bool held) => Input.Set(key, held);
		public static void SetMouse(Vector2 screenPosition) => Input.mousePosition = screenPosition;
		public static void SetLayerName(int layer, string name) => layers[name] = layer;

		/// For tests: drops every object (assets too, without messages) and clears time, input, loads, layers.
		public static void Reset() {
			foreach (GameObject o in objects) {
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			timers.Clear();
			layers.Clear();
			Physics2D.Reset();
			Input.Reset();
			pendingLoad = null;
			sceneName = null;
			building = frame = 0;
			time = 0;
			Time.time = Time.deltaTime = 0;
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object.
		internal static void Sync(MonoBehaviour b) {
			if (building > 0 || b.destroyed) return;
			GameObject g = b.gameObject;
			bool live = !g.IsAsset && !g.dying && !b.dying && g.activeInHierarchy;
			if (live && !b.awoken) {
				b.awoken = true;
				Send(b, "Awake");
				live = !g.dying && !b.dying && g.activeInHierarchy;
			}
			live &= b.enabled;
			if (live == b.on) return;
			b.on = live;
			Send(b, live ? "OnEnable" : "OnDisable");
		}

		internal static void SyncTree(GameObject g) {
			if (building == 0) foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true)) Sync(b);
		}

		internal static void DestroyNow(Object o) {
			if (o is null || o.destroyed) return;
			if (o is GameObject g) Kill(g);
			else if (o is Transform) return;
			else if (o is Component c) {
				c.dying = true;
				if (c is MonoBehaviour b) {
					Sync(b);
					if (b.awoken) Send(b, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			} else o.destroyed = true;
		}

		static void Kill(GameObject g) {
			if (g.destroyed || g.dying) return;
			Transform[] tree = g.GetComponentsInChildren<Transform>(true);
			foreach (Transform t in tree) t.gameObject.dying = true;
			MonoBehaviour[] bs = g.GetComponentsInChildren<MonoBehaviour>(true);
			foreach (MonoBehaviour b in bs) Sync(b);
			foreach (MonoBehaviour b in bs) if (b.awoken) Send(b, "OnDestroy");
			g.transform.m_parent?.children.Remove(g.transform);
			g.transform.m_parent = null;
			foreach (Transform t in tree) {
				t.gameObject.destroyed = true;
				t.gameObject.components.ForEach(c => c.destroyed = true);
			}
		}

		internal static void Schedule(MonoBehaviour owner, string method, IEnumerator routine, float delay) =>
			timers.Add(new Timer { owner = owner, method = method, routine = routine, due = time + delay, frame = frame });

		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext()) Schedule(owner, null, routine, routine.Current is WaitForSeconds w ? w.seconds : 0);
		}

		/// Calls the named method (private too) with value if it takes one parameter; false if there is none.
		internal static bool Send(MonoBehaviour b, string name, object value = null) {
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
				methods[(type, name)] = m;
			}
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) return false;
			object r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, ps.Length == 1 ? new[] { value } : null, null);
			if (r is IEnumerator e) b.StartCoroutine(e);
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single }

	public static class SceneManager {
		/// Takes effect at the end of the current frame; the current scene's objects go.
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
			Frames.pendingLoad = sceneName;
		}
	}
}
