// Stand-in for the Unity engine: the script lifecycle (Awake, OnEnable, Start, Update, FixedUpdate,
// LateUpdate, OnGUI, OnDisable, OnDestroy), deferred Destroy, Invoke and coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// A script type's message methods, looked up once per type.
	internal sealed class ScriptType
	{
		internal MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDestroy;
		internal bool perFrame;
		static readonly Dictionary<System.Type, ScriptType> cache = new Dictionary<System.Type, ScriptType>();

		internal static ScriptType Of(System.Type t) {
			if (cache.TryGetValue(t, out ScriptType st)) return st;
			st = new ScriptType {
				Awake = Engine.FindMethod(t, "Awake", 0), OnEnable = Engine.FindMethod(t, "OnEnable", 0),
				OnDisable = Engine.FindMethod(t, "OnDisable", 0), Start = Engine.FindMethod(t, "Start", 0),
				Update = Engine.FindMethod(t, "Update", 0), LateUpdate = Engine.FindMethod(t, "LateUpdate", 0),
				FixedUpdate = Engine.FindMethod(t, "FixedUpdate", 0), OnGUI = Engine.FindMethod(t, "OnGUI", 0),
				OnDestroy = Engine.FindMethod(t, "OnDestroy", 0),
			};
			st.perFrame = st.Update != null || st.LateUpdate != null || st.FixedUpdate != null || st.OnGUI != null;
			cache[t] = st;
			return st;
		}
	}

	public static partial class Engine
	{
		internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();         // enabled, with per-frame messages
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Routine> routines = new List<Routine>();
		static long invokeSeq;
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(System.Type, string, int), MethodInfo> methodCache = new Dictionary<(System.Type, string, int), MethodInfo>();

		// Instance method of any visibility, declared on the type or a base below MonoBehaviour.
		internal static MethodInfo FindMethod(System.Type type, string name, int paramCount) {
			var key = (type, name, paramCount);
			if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(AnyInstance))
					if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.IsGenericMethodDefinition) { found = mi; break; }
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		static ScriptType Script(MonoBehaviour mb) {
			if (mb.script == null) {
				mb.script = ScriptType.Of(mb.GetType());
				mb.updateCall = MakeCall(mb, mb.script.Update);
				mb.fixedCall = MakeCall(mb, mb.script.FixedUpdate);
				mb.lateCall = MakeCall(mb, mb.script.LateUpdate);
				mb.guiCall = MakeCall(mb, mb.script.OnGUI);
			}
			return mb.script;
		}

		static System.Action MakeCall(MonoBehaviour mb, MethodInfo mi) {
			if (mi == null) return null;
			if (mi.ReturnType == typeof(void)) return (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), mb, mi);
			return () => mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static void Call(MonoBehaviour mb, MethodInfo mi) {
			if (mi == null) return;
			try {
				object r = mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
				// Any message run through Call that returns an IEnumerator becomes a coroutine,
				// Awake and OnEnable included; Unity runs Start as a coroutine but not Awake or
				// OnEnable.
				if (r is IEnumerator e) StartCoroutine(mb, e);
			} catch (System.Exception e) { Debug.LogException(e); }
		}

		static void Try(System.Action a) {
			try { a(); } catch (System.Exception e) { Debug.LogException(e); }
		}

		// ---- waking, enabling, disabling ----

		internal static void WakeObject(GameObject go) {
			List<Component> cs = go.components;
			for (int i = 0; i < cs.Count; i++) {
				if (!IsLive(go)) return;
				if (cs[i] is MonoBehaviour mb && !mb.awoken && Object.Alive(mb)) {
					mb.awoken = true;
					Call(mb, Script(mb).Awake);
				}
			}
			for (int i = 0; i < cs.Count; i++) {
				if (!IsLive(go)) return;
				if (cs[i] is MonoBehaviour mb && mb.awoken && mb.m_enabled && !mb.enabledState && Object.Alive(mb)) DoEnable(mb);
			}
		}

		internal static void WakeOne(MonoBehaviour mb) {
			mb.awoken = true;
			Call(mb, Script(mb).Awake);
			if (IsLive(mb.m_gameObject) && mb.m_enabled && !mb.enabledState && Object.Alive(mb)) DoEnable(mb);
		}

		internal static void DoEnable(MonoBehaviour mb) {
			ScriptType st = Script(mb);
			mb.enabledState = true;
			if (st.perFrame && !mb.inLive) { mb.inLive = true; live.Add(mb); }
			if (!mb.started) pendingStart.Add(mb);
			Call(mb, st.OnEnable);
		}

		internal static void DoDisable(MonoBehaviour mb) {
			mb.enabledState = false;
			Call(mb, Script(mb).OnDisable);
		}

		// The object and its descendants that are active in the hierarchy, parents first.
		internal static List<GameObject> ActiveSubtree(GameObject go) {
			List<GameObject> list = new List<GameObject>();
			if (go.activeInHierarchy) AddActive(go, list);
			return list;
		}

		static void AddActive(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform ch in go.m_transform.children)
				if (ch.m_gameObject.m_activeSelf && Object.Alive(ch)) AddActive(ch.m_gameObject, list);
		}

		internal static void ActivateTree(GameObject go) {
			if (!IsLive(go)) return;
			foreach (GameObject g in ActiveSubtree(go))
				if (IsLive(g)) WakeObject(g);
		}

		internal static void DeactivateList(List<GameObject> list) {
			foreach (GameObject g in list) {
				if (g.activeInHierarchy || !Object.Alive(g)) continue;
				foreach (Component c in g.components.ToArray()) {
					if (!(c is MonoBehaviour mb)) continue;
					StopCoroutines(mb, null);
					if (mb.enabledState) DoDisable(mb);
				}
			}
		}

		// ---- frame phases ----

		static void RunStarts() {
			for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++) {
				MonoBehaviour[] batch = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour mb in batch) {
					if (mb.started || !mb.enabledState || !Object.Alive(mb)) continue;
					mb.started = true;
					Call(mb, Script(mb).Start);
				}
			}
		}

		// 1 Update, 2 FixedUpdate, 3 LateUpdate, 4 OnGUI
		static void RunLive(int which) {
			int n = live.Count;
			for (int i = 0; i < n; i++) {
				MonoBehaviour mb = live[i];
				if (!mb.enabledState || !mb.started || !Object.Alive(mb)) continue;
				System.Action a = which == 1 ? mb.updateCall : which == 2 ? mb.fixedCall : which == 3 ? mb.lateCall : mb.guiCall;
				if (a != null) Try(a);
			}
		}

		static void ProcessDestroys() {
			for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++) {
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		static void DestroyNow(Object o) {
			if (!Object.Alive(o)) return;
			if (o is GameObject go) {
				List<GameObject> tree = new List<GameObject>();
				AddAll(go, tree);
				if (IsLive(go)) {
					List<GameObject> was = ActiveSubtree(go);
					foreach (GameObject g in was)
						foreach (Component c in g.components.ToArray())
							if (c is MonoBehaviour mb && mb.enabledState) DoDisable(mb);
				}
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && Object.Alive(mb)) Call(mb, Script(mb).OnDestroy);
				Transform p = go.m_transform.m_parent;
				if (p != null) p.children.Remove(go.m_transform);
				foreach (GameObject g in tree) {
					g.destroyed = true;
					foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.enabledState = false; }
				}
			} else if (o is Component comp) {
				if (comp is Transform) {
					comp.pendingDestroy = false;
					Debug.LogError("Destroying the transform component is not permitted.");
					return;
				}
				if (comp is MonoBehaviour mb) {
					if (mb.enabledState) DoDisable(mb);
					if (mb.awoken) Call(mb, Script(mb).OnDestroy);
				}
				comp.m_gameObject.components.Remove(comp);
				comp.destroyed = true;
			} else {
				o.destroyed = true;
			}
		}

		static void AddAll(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform ch in go.m_transform.children) AddAll(ch.m_gameObject, list);
		}

		// ---- Invoke / InvokeRepeating ----

		internal sealed class Invocation
		{
			internal MonoBehaviour target;
			internal string name;
			internal MethodInfo method;
			internal double due, rate;   // rate < 0: once
			internal long seq;
			internal bool dead;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate) {
			MethodInfo mi = FindMethod(mb.GetType(), name, 0);
			if (mi == null) {
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			if (rate == 0 || (rate > 0 && rate < 0.00001f)) {
				Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
				return;
			}
			invokes.Add(new Invocation { target = mb, name = name, method = mi, due = Time.t + delay, rate = rate, seq = invokeSeq++ });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name) {
			foreach (Invocation inv in invokes)
				if (ReferenceEquals(inv.target, mb) && (name == null || inv.name == name)) inv.dead = true;
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name) {
			foreach (Invocation inv in invokes)
				if (!inv.dead && ReferenceEquals(inv.target, mb) && (name == null || inv.name == name)) return true;
			return false;
		}

		static void RunInvokes() {
			double now = Time.t + 1e-6;
			List<Invocation> due = null;
			foreach (Invocation inv in invokes)
				if (!inv.dead && inv.due <= now) (due ??= new List<Invocation>()).Add(inv);
			if (due != null) {
				due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
				foreach (Invocation inv in due) {
					if (inv.dead) continue;
					if (!Object.Alive(inv.target)) { inv.dead = true; continue; }
					if (inv.rate < 0) inv.dead = true;
					else inv.due += inv.rate;
					Call(inv.target, inv.method);
				}
			}
			invokes.RemoveAll(i => i.dead || !Object.Alive(i.target));
		}

		// ---- coroutines ----

		internal sealed class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator it;
			internal Coroutine handle;
			internal int resumeFrame;
			internal double waitUntil;
			internal Routine waitFor;
			internal bool done;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator it) {
			if (it == null) return null;
			if (!Object.Alive(mb) || !mb.m_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = mb, it = it };
			r.handle = new Coroutine { routine = r };
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r) {
			try {
				if (!r.it.MoveNext()) { r.done = true; return; }
			} catch (System.Exception e) {
				Debug.LogException(e);
				r.done = true;
				return;
			}
			if (r.done) return;
			object y = r.it.Current;
			r.resumeFrame = Time.frames + 1;
			r.waitUntil = y is WaitForSeconds w ? Time.t + w.seconds : 0;
			// Only WaitForSeconds and Coroutine are recognised; any other yielded value waits a
			// single frame, including a bare IEnumerator, which Unity would run as a nested
			// coroutine and wait for.
			r.waitFor = y is Coroutine c ? c.routine : null;
		}

		static void RunRoutines() {
			int n = routines.Count;
			for (int i = 0; i < n; i++) {
				Routine r = routines[i];
				if (r.done) continue;
				if (!Object.Alive(r.owner)) { r.done = true; continue; }
				if (Time.frames < r.resumeFrame || Time.t + 1e-6 < r.waitUntil || (r.waitFor != null && !r.waitFor.done)) continue;
				Step(r);
			}
			routines.RemoveAll(r => r.done);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Coroutine handle) {
			foreach (Routine r in routines)
				if (ReferenceEquals(r.owner, mb) && (handle == null || r.handle == handle)) r.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal Engine.Routine routine;
		internal Coroutine() { }
	}
}
