// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// coroutine yields and the script attributes. Lifecycle messages are driven by Frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int nextId;
		int id = ++nextId;
		string m_name = "";
		internal bool destroyed, dying;

		public virtual string name { get => m_name; set => m_name = value; }
		public int GetInstanceID() => id;

		static bool Alive(Object o) => !(o is null) && !o.destroyed;
		/// <summary>
		/// Two different destroyed objects compare equal here; Unity's == only treats a destroyed
		/// object as equal to null and otherwise compares references, so it returns false for them.
		/// </summary>
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Plain reference test: a destroyed object does not Equals null here, while Unity's Equals
		/// gives true in that case.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);
		internal Object Copy() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

		/// Deferred to the end of the frame.
		public static void Destroy(Object obj) {
			if (Alive(obj) && !Frames.destroyQueue.Contains(obj)) Frames.destroyQueue.Add(obj);
		}
		/// <summary>
		/// allowDestroyingAssets is ignored and assets are destroyed anyway; Unity refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Frames.DestroyNow(obj);
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool m_active = true, asset;
		int m_layer;
		/// 0..31; other values are ignored, as Unity refuses them.
		public int layer { get => m_layer; set { if (value >= 0 && value < 32) m_layer = value; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool withTransform) {
			this.name = name;
			if (withTransform) Attach(new Transform());
			Frames.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => m_active;
		public bool activeInHierarchy => m_active && (transform.m_parent is null || transform.m_parent.gameObject.activeInHierarchy);
		internal bool IsAsset => asset || !(transform.m_parent is null) && transform.m_parent.gameObject.IsAsset;

		public void SetActive(bool value) {
			if (m_active == value) return;
			m_active = value;
			Frames.SyncTree(this);
		}

		internal void Attach(Component c) {
			c.m_go = this;
			components.Add(c);
			if (c is MonoBehaviour b) Frames.behaviours.Add(b);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			if (type == typeof(RectTransform)) return MakeRect();
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour b) Frames.Sync(b);
			return c;
		}

		// A RectTransform takes the place of the plain Transform, keeping its TRS, parent and children.
		RectTransform MakeRect() {
			Transform old = transform;
			if (old is RectTransform r) return r;
			RectTransform n = new RectTransform { m_go = this, lp = old.lp, lr = old.lr, ls = old.ls, m_parent = old.m_parent, children = old.children };
			foreach (Transform c in n.children) c.m_parent = n;
			if (!(n.m_parent is null)) n.m_parent.children[n.m_parent.children.IndexOf(old)] = n;
			components[0] = n;
			old.destroyed = true;
			return n;
		}

		Component GetComponent(Type t) => components.Find(c => t.IsInstanceOfType(c));
		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T x) return x;
			return default;
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; !(t is null); t = t.m_parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> list) {
			if (!inactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components) if (c is T x) list.Add(x);
			foreach (Transform t in g.transform.children) Collect(t.gameObject, inactive, list);
		}

		/// Calls the named method (private too) on every MonoBehaviour of this object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeInHierarchy || IsAsset) return;
			bool found = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) found |= Frames.Send(b, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object {
		internal GameObject m_go;
		public GameObject gameObject => m_go;
		public Transform transform => m_go.transform;
		public override string name { get => m_go.name; set => m_go.name = value; }
		public T GetComponent<T>() => m_go.GetComponent<T>();
		public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
		public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component {
		[SerializeField] bool m_enabled = true;
		public bool enabled {
			get => m_enabled;
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour b) Frames.Sync(b);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, on;
		public void Invoke(string methodName, float time) => Frames.Schedule(this, methodName, null, time);
		public Coroutine StartCoroutine(IEnumerator routine) {
			Frames.Resume(this, routine);
			return new Coroutine();
		}
	}

	public sealed class Coroutine { }

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// No effect here; in Unity it makes the script's messages run in edit mode too.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
