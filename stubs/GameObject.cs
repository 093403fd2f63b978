// Stand-in for the Unity engine: GameObject (name, tag, layer, active state, components, finding,
// messages). New objects go into the scene being built, else the active scene; inside
// Engine.BuildPrefab they are assets that never wake.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool isAsset;
		internal bool pendingWake;      // created by a scene build or Instantiate that has not finished yet
		internal SceneManagement.SceneData scene;
		string m_tag = "Untagged";
		/// <summary>
		/// Any int is kept as the layer in this stub; Unity accepts only layers 0 to 31 and reports
		/// an error for others.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params System.Type[] components) : this(name, System.Array.IndexOf(components, typeof(RectTransform)) >= 0) {
			foreach (System.Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		internal GameObject(string name, bool rect) {
			this.name = name;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			components.Add(m_transform);
			Engine.RegisterNew(this);
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		/// <summary>
		/// This stub accepts any string as a tag and turns null into Untagged; Unity throws when a
		/// tag is not defined in the tag manager.
		/// </summary>
		public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
		public bool CompareTag(string t) => m_tag == t;

		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy {
			get {
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value) {
			if (m_activeSelf == value) return;
			if (value) {
				m_activeSelf = true;
				if (activeInHierarchy) Engine.ActivateTree(this);
			} else {
				List<GameObject> was = activeInHierarchy ? Engine.ActiveSubtree(this) : null;
				m_activeSelf = false;
				if (was != null) Engine.DeactivateList(was);
			}
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(System.Type type) {
			if (type == typeof(Transform)) return m_transform;
			if (type == typeof(RectTransform)) return MakeRectTransform();
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (System.Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)System.Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && Engine.IsLive(this)) Engine.WakeOne(mb);
			return c;
		}

		RectTransform MakeRectTransform() {
			if (m_transform is RectTransform r) return r;
			Transform old = m_transform;
			RectTransform rt = new RectTransform();
			rt.m_gameObject = this;
			rt.lp = old.lp; rt.lr = old.lr; rt.ls = old.ls;
			rt.m_parent = old.m_parent;
			rt.children.AddRange(old.children);
			foreach (Transform ch in rt.children) ch.m_parent = rt;
			if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = rt;
			components[0] = rt;
			m_transform = rt;
			old.destroyed = true;
			return rt;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T t && Alive(c)) return t;
			return default;
		}

		public Component GetComponent(System.Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && Alive(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t && Alive(c)) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			if (!includeInactive && !activeInHierarchy) return default;
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform ch in m_transform.children) {
				if (!Alive(ch)) continue;
				found = ch.m_gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform ch in m_transform.children)
				if (Alive(ch)) ch.m_gameObject.CollectInChildren(list, includeInactive);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = m_transform; t != null; t = t.m_parent) {
				if (!t.m_gameObject.activeInHierarchy) continue;
				T found = t.m_gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}

		// ---- messages ----

		public void SendMessage(string methodName) => Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, false, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Messages.Send(this, methodName, value, true, options);
		public void BroadcastMessage(string methodName) => Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => Messages.Broadcast(this, methodName, null, false, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Messages.Broadcast(this, methodName, parameter, true, options);

		// ---- finding (active, in-scene objects only) ----

		public static GameObject Find(string name) {
			if (name == null) return null;
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			int first = rooted ? 1 : 0;
			foreach (GameObject go in Engine.objects) {
				if (!Engine.FindableGO(go) || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= first && ok; i--) {
					t = t.m_parent;
					ok = t != null && t.m_gameObject.name == parts[i];
				}
				if (ok && rooted && t.m_parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, unlike Unity, which throws for an undefined tag in both methods.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in Engine.objects)
				if (go.m_tag == tag && Engine.FindableGO(go)) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
				if (go.m_tag == tag && Engine.FindableGO(go)) list.Add(go);
			return list.ToArray();
		}
	}
}
