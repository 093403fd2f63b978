// Stand-in for the Unity engine: Transform (hierarchy, local and world pose) and RectTransform.
// World values are computed through the parent chain on each read.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		// ---- local ----
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = Quaternion.Normalized(value); }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

		// ---- world ----
		public Vector3 position {
			get => m_parent == null ? lp : m_parent.TransformPoint(lp);
			set => lp = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => m_parent == null ? lr : m_parent.rotation * lr;
			set => lr = Quaternion.Normalized(m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value);
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_parent == null ? ls : Vector3.Scale(m_parent.lossyScale, ls);

		public Vector3 up { get => rotation * Vector3.up; }
		public Vector3 right { get => rotation * Vector3.right; }
		public Vector3 forward { get => rotation * Vector3.forward; }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			return DivScale(Quaternion.Inverse(lr) * (p - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public Vector3 TransformVector(Vector3 v) {
			Vector3 r = lr * Vector3.Scale(ls, v);
			return m_parent == null ? r : m_parent.TransformVector(r);
		}
		public Vector3 InverseTransformVector(Vector3 v) {
			if (m_parent != null) v = m_parent.InverseTransformVector(v);
			return DivScale(Quaternion.Inverse(lr) * v, ls);
		}

		static Vector3 DivScale(Vector3 v, Vector3 s) =>
			new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);

		public void Translate(Vector3 t) => position = position + rotation * t;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Rotate(Vector3 eulers) => lr = Quaternion.Normalized(lr * Quaternion.Euler(eulers));
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void LookAt(Vector3 worldPosition) {
			Vector3 f = (worldPosition - position).normalized;
			if (f == Vector3.zero) return;
			// yaw then pitch, no roll (Unity with up = Vector3.up)
			float yaw = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
			float pitch = -(float)System.Math.Asin(Mathf.Clamp(f.y, -1, 1)) * Mathf.Rad2Deg;
			rotation = Quaternion.Euler(pitch, yaw, 0);
		}
		public void LookAt(Transform target) => LookAt(target.position);

		// ---- hierarchy ----
		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// A root always reports 0 here, where Unity gives its index among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.children.IndexOf(this);
		public void SetSiblingIndex(int index) {
			// Roots cannot be reordered here, while Unity's SetSiblingIndex also reorders a
			// scene's root objects.
			if (m_parent == null) return;
			List<Transform> list = m_parent.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public bool IsChildOf(Transform p) {
			for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true;
			return false;
		}

		// Direct child by name (or "a/b" path), active or not.
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform ch in t.children)
					if (Alive(ch) && ch.m_gameObject.name == part) { next = ch; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, null) || !Alive(p)) p = null;
			if (p == m_parent) return;
			for (Transform t = p; t != null; t = t.m_parent) if (ReferenceEquals(t, this)) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 wsc = lossyScale;
			GameObject go = m_gameObject;
			bool wasActive = go.activeInHierarchy;
			List<GameObject> was = wasActive ? Engine.ActiveSubtree(go) : null;
			if (m_parent != null) {
				go.scene = root.m_gameObject.scene;   // a root keeps the scene it was in
				m_parent.children.Remove(this);
			}
			m_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(ps.x == 0 ? 0 : wsc.x / ps.x, ps.y == 0 ? 0 : wsc.y / ps.y, ps.z == 0 ? 0 : wsc.z / ps.z);
			}
			bool nowActive = go.activeInHierarchy;
			if (wasActive && !nowActive) Engine.DeactivateList(was);
			else if (!wasActive && nowActive) Engine.ActivateTree(go);
		}

		// foreach over a Transform yields its direct children by live index.
		public IEnumerator GetEnumerator() {
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}
	}

	public class RectTransform : Transform
	{
		internal RectTransform() { }

		// Anchors are not modelled: the anchored position is the local position's x and y.
		public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
		public Vector2 sizeDelta;
	}
}
