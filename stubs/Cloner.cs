// Stand-in for Unity's Object.Instantiate: clones a whole object tree, copying the fields Unity
// would serialize and pointing references into the original tree at the clone's counterparts.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	static class Cloner {
		static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation) {
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null) {
				// Shallow MemberwiseClone: arrays and lists stay shared with the original, whereas
				// Unity's Instantiate serializes the object so the copy gets its own.
				Object o = original.Copy();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(src, null, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component) CopyFields(p.Key, p.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.lp = position ?? src.transform.position;
			root.transform.lr = position.HasValue ? rotation : src.transform.rotation;
			Frames.SyncTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(s.name, false) { layer = s.layer, m_active = s.m_active };
			map[s] = g;
			foreach (Component c in s.components) {
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			Transform t = g.transform;
			t.m_parent = parent;
			parent?.children.Add(t);
			foreach (Transform child in s.transform.children) CopyTree(child.gameObject, t, map);
			return g;
		}

		static FieldInfo[] Fields(Type type) {
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static object Copy(object v, Dictionary<Object, Object> map) {
			switch (v) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object c) ? c : o;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
					return na;
				case IList l when IsList(l.GetType()):
					IList nl = (IList)Activator.CreateInstance(l.GetType());
					foreach (object e in l) nl.Add(Copy(e, map));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.Assembly == typeof(Object).Assembly) return v;
			// Built as the value's runtime type, so a subclass stays a subclass; Unity's
			// serializer, without SerializeReference, rebuilds the field's declared type.
			object n = RuntimeHelpers.GetUninitializedObject(t);
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				n = Activator.CreateInstance(t, true);
			CopyFields(v, n, map);
			return n;
		}
	}
}
