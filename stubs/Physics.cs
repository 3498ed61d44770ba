// Stand-in for Unity's 2D physics: bodies move by velocity (gravity unless kinematic), colliders are
// axis-aligned boxes and circles, and overlapping pairs get Enter/Exit messages. No collision response.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Angular velocity turns the body even when fixedAngle is set, which in Unity keeps the body
	/// from rotating.
	/// </summary>
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity, gravityScale = 1, mass = 1;
		public bool isKinematic, fixedAngle;
		public Vector2 position {
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}
		/// The transform's z angle in degrees.
		public float rotation {
			get => transform.eulerAngles.z;
			set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
		}
		public void AddForce(Vector2 force) => velocity += force / mass * Time.deltaTime;
		public void AddTorque(float torque) => angularVelocity += torque / mass * Time.deltaTime;
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		internal virtual Vector2 Extents => Vector2.zero;
		internal virtual float Radius => -1;
		/// <summary>
		/// Extents come only from size and lossyScale, so a rotated collider keeps an unrotated box
		/// here, whereas Unity's bounds enclose the rotated shape.
		/// </summary>
		public Bounds bounds => new Bounds(transform.TransformPoint(offset), Extents * 2);
		internal Vector2 Abs(Vector2 v) => new Vector2(Mathf.Abs(v.x), Mathf.Abs(v.y));
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override Vector2 Extents => Abs(Vector2.Scale(size, transform.lossyScale)) * 0.5f;
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal override float Radius {
			get { Vector2 s = Abs(transform.lossyScale); return radius * Mathf.Max(s.x, s.y); }
		}
		internal override Vector2 Extents => new Vector2(Radius, Radius);
	}

	public class HingeJoint2D : Behaviour {
		public Rigidbody2D connectedBody;
		public Vector2 connectedAnchor;
	}

	public struct ContactPoint2D {
		public Vector2 point;
	}

	public class Collision2D {
		public Collider2D collider, otherCollider;
		public Rigidbody2D rigidbody;
		public ContactPoint2D[] contacts;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct LayerMask {
		public static int NameToLayer(string layerName) => Frames.layers.TryGetValue(layerName, out int l) ? l : -1;
	}

	public static class Physics2D {
		static bool[,] ignore = new bool[32, 32];
		static Dictionary<(int, int), (Collider2D, Collider2D)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			Physics2D.ignore[layer1, layer2] = Physics2D.ignore[layer2, layer1] = ignore;
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignore[layer1, layer2];

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) {
			List<Collider2D> hits = new List<Collider2D>();
			foreach (Shape s in Gather()) if (Overlap(s, new Shape { center = point, radius = radius })) hits.Add(s.c);
			return hits.ToArray();
		}

		internal static void Reset() {
			ignore = new bool[32, 32];
			contacts.Clear();
		}

		struct Shape {
			public Collider2D c;
			public Rigidbody2D rb;
			public Vector2 center, ext;
			public float radius;
		}

		static bool Live(GameObject g) => !g.destroyed && !g.IsAsset && g.activeInHierarchy;

		static List<Shape> Gather() {
			List<Shape> list = new List<Shape>();
			foreach (GameObject g in Frames.objects)
				if (Live(g))
					foreach (Component c in g.components)
						if (c is Collider2D col && col.enabled && !col.destroyed)
							list.Add(new Shape { c = col, rb = col.attachedRigidbody, center = col.bounds.center, ext = col.Extents, radius = col.Radius });
			return list;
		}

		static bool Overlap(Shape a, Shape b) {
			if (a.radius >= 0 && b.radius >= 0) return (a.center - b.center).sqrMagnitude < (a.radius + b.radius) * (a.radius + b.radius);
			if (a.radius >= 0) (a, b) = (b, a);
			if (b.radius >= 0) {
				Vector2 p = new Vector2(Mathf.Clamp(b.center.x, a.center.x - a.ext.x, a.center.x + a.ext.x), Mathf.Clamp(b.center.y, a.center.y - a.ext.y, a.center.y + a.ext.y));
				return (p - b.center).sqrMagnitude < b.radius * b.radius;
			}
			return Mathf.Abs(a.center.x - b.center.x) < a.ext.x + b.ext.x && Mathf.Abs(a.center.y - b.center.y) < a.ext.y + b.ext.y;
		}

		internal static void Step(float dt) {
			foreach (GameObject g in Frames.objects.ToArray()) {
				if (!Live(g)) continue;
				foreach (Component c in g.components.ToArray()) {
					if (!(c is Rigidbody2D b)) continue;
					if (!b.isKinematic) b.velocity += new Vector2(0, -9.81f * b.gravityScale * dt);
					if (b.velocity != Vector2.zero) b.transform.position += (Vector3)(b.velocity * dt);
					if (b.angularVelocity != 0) b.rotation += b.angularVelocity * dt;
				}
			}
			List<Shape> shapes = Gather();
			Dictionary<(int, int), (Collider2D, Collider2D)> now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
			Dictionary<(int, int), Vector2> points = new Dictionary<(int, int), Vector2>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count; j++) {
					Shape a = shapes[i], b = shapes[j];
					// Pairs are skipped only when both colliders share a body, both null included.
					// So two kinematic bodies, or a kinematic body and a static collider, get
					// collision messages here, whereas Unity by default sends none for those
					// pairs.
					if (a.rb == b.rb || ignore[a.c.gameObject.layer, b.c.gameObject.layer] || !Overlap(a, b)) continue;
					(int, int) key = (a.c.GetInstanceID(), b.c.GetInstanceID());
					if (key.Item1 > key.Item2) key = (key.Item2, key.Item1);
					now[key] = (a.c, b.c);
					Vector2 lo = new Vector2(Mathf.Max(a.center.x - a.ext.x, b.center.x - b.ext.x), Mathf.Max(a.center.y - a.ext.y, b.center.y - b.ext.y));
					Vector2 hi = new Vector2(Mathf.Min(a.center.x + a.ext.x, b.center.x + b.ext.x), Mathf.Min(a.center.y + a.ext.y, b.center.y + b.ext.y));
					points[key] = (lo + hi) * 0.5f;
				}
			Dictionary<(int, int), (Collider2D, Collider2D)> old = contacts;
			contacts = now;
			foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> p in now)
				if (!old.ContainsKey(p.Key)) Dispatch(p.Value.Item1, p.Value.Item2, "Enter2D", points[p.Key]);
			foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> p in old)
				if (!now.ContainsKey(p.Key)) Dispatch(p.Value.Item1, p.Value.Item2, "Exit2D", p.Value.Item1.transform.position);
		}

		static void Dispatch(Collider2D a, Collider2D b, string phase, Vector2 point) {
			bool trigger = a.isTrigger || b.isTrigger;
			Notify(a, b, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger, point);
			Notify(b, a, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger, point);
		}

		static void Notify(Collider2D self, Collider2D other, string message, bool trigger, Vector2 point) {
			if (self.destroyed) return;
			object arg = trigger ? (object)other : new Collision2D {
				collider = other, otherCollider = self, rigidbody = other.attachedRigidbody,
				contacts = new[] { new ContactPoint2D { point = point } }
			};
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
