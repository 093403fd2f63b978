// Stand-in for the Unity engine: Object.Instantiate. Deep-clones a GameObject with its children and
// components, copies their fields (stand-in components: their data fields; game scripts: the serialized
// fields, i.e. public and not [NonSerialized], or [SerializeField]), makes new arrays and lists, points
// references inside the clone at the clone's own parts, names the root "Name(Clone)" and wakes it.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<System.Type, FieldInfo[]> fieldCache = new Dictionary<System.Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) {
			if (!Object.Alive(original)) throw new System.ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
			if (src == null) {
				Object copy = original.CloneAsset();
				copy.destroyed = false; copy.pendingDestroy = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (!Object.Alive(parent)) parent = null;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var made = new List<GameObject>();
			GameObject root = CloneTree(src, map, pairs, made);
			foreach ((Component s, Component d) in pairs) CopyFields(s, d, map);
			root.name = src.name + "(Clone)";

			Transform st = src.m_transform, rt = root.m_transform;
			if (parent == null) {
				rt.lp = pos ?? st.position;
				rt.lr = rot ?? st.rotation;
			} else {
				rt.m_parent = parent;
				parent.children.Add(rt);
				if (pos.HasValue) {
					rt.position = pos.Value;
					rt.rotation = rot.Value;
				} else if (worldStays) {
					rt.position = st.position;
					rt.rotation = st.rotation;
				}
			}

			// While a scene is being built, the clone stays pending and wakes only with the rest
			// of that scene after the build ends in this stub; Unity runs Awake on an active clone
			// before Instantiate returns.
			if (Engine.buildList == null) {
				foreach (GameObject g in made) g.pendingWake = false;
				Engine.ActivateTree(root);
			}
			return original is Component ? map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs, List<GameObject> made) {
			GameObject g = new GameObject(src.name, src.m_transform is RectTransform);
			g.pendingWake = true;
			made.Add(g);
			g.tag = src.tag;
			g.layer = src.layer;
			g.m_activeSelf = src.m_activeSelf;
			map[src] = g;
			Transform st = src.m_transform, gt = g.m_transform;
			map[st] = gt;
			gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
			if (st is RectTransform srt) ((RectTransform)gt).sizeDelta = srt.sizeDelta;
			foreach (Component c in src.components) {
				if (c is Transform || !Object.Alive(c)) continue;
				Component d = (Component)System.Activator.CreateInstance(c.GetType(), true);
				d.m_gameObject = g;
				g.components.Add(d);
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (Transform ch in src.m_transform.children) {
				if (!Object.Alive(ch)) continue;
				GameObject cg = CloneTree(ch.m_gameObject, map, pairs, made);
				cg.m_transform.m_parent = gt;
				gt.children.Add(cg.m_transform);
			}
			return g;
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in FieldsOf(s.GetType())) f.SetValue(d, Remap(f.GetValue(s), map));
			if (s is Behaviour sb) ((Behaviour)d).m_enabled = sb.m_enabled;
		}

		static FieldInfo[] FieldsOf(System.Type type) {
			if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
			List<FieldInfo> list = new List<FieldInfo>();
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(Transform) && t != typeof(Object); t = t.BaseType) {
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
#pragma warning disable SYSLIB0050   // [NonSerialized] is how scripts mark fields Unity does not copy
					if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
#pragma warning restore SYSLIB0050
					System.Type ft = f.FieldType;
					if (standIn) {
						// data only: engine-internal caches (other classes, sets, maps) stay the clone's own
						if (!(ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray || IsList(ft))) continue;
					} else if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					list.Add(f);
				}
			}
			fs = list.ToArray();
			fieldCache[type] = fs;
			return fs;
		}

		static bool IsList(System.Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		static object Remap(object v, Dictionary<Object, Object> map) {
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is System.Array arr && arr.Rank == 1) {
				System.Array na = System.Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(Remap(arr.GetValue(i), map), i);
				return na;
			}
			if (IsList(v.GetType())) {
				IList nl = (IList)System.Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) nl.Add(Remap(e, map));
				return nl;
			}
			// Any other reference kept in a copied field, such as a plain class instance, a
			// dictionary or a delegate in a public script field, is shared by source and clone in
			// this stub; Unity deep-copies fields of [Serializable] classes and leaves
			// unserializable ones at the clone's own initial value.
			return v;
		}
	}
}
