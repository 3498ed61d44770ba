// Stand-in for Unity's UnityEngine.Transform and RectTransform: local position/rotation/scale with
// world values computed through the parents (rotation is ignored for lossyScale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		[SerializeField] internal Vector3 lp;
		[SerializeField] internal Quaternion lr = Quaternion.identity;
		[SerializeField] internal Vector3 ls = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

		public Vector3 position {
			get => m_parent is null ? lp : m_parent.TransformPoint(lp);
			set => lp = m_parent is null ? value : m_parent.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => m_parent is null ? lr : m_parent.rotation * lr;
			set => lr = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_parent is null ? ls : Vector3.Scale(m_parent.lossyScale, ls);

		public Vector3 TransformPoint(Vector3 p) {
			p = lp + lr * Vector3.Scale(ls, p);
			return m_parent is null ? p : m_parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (!(m_parent is null)) p = m_parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (p - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Matrix4x4 localToWorldMatrix {
			get {
				Vector3 o = position;
				return Matrix4x4.FromAxes(TransformPoint(Vector3.right) - o, TransformPoint(Vector3.up) - o, TransformPoint(Vector3.forward) - o, o);
			}
		}
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public Transform root => m_parent is null ? this : m_parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public bool IsChildOf(Transform t) {
			for (Transform x = this; !(x is null); x = x.m_parent) if (x == t) return true;
			return false;
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, m_parent)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			m_parent?.children.Remove(this);
			m_parent = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				ls = p is null ? ws : Div(ws, p.lossyScale);
			}
			Frames.SyncTree(gameObject);
		}
	}

	public class RectTransform : Transform {
		/// <summary>
		/// A plain field that does not move the transform, unlike Unity, where anchoredPosition is
		/// tied to the local position.
		/// </summary>
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
	}
}
