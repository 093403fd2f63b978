// Stand-in for the Unity engine: SendMessage / BroadcastMessage by reflection to every MonoBehaviour
// of an active GameObject (private receivers too). A missing required receiver logs an error.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	internal static class Messages
	{
		static readonly Dictionary<(System.Type, string, System.Type), MethodInfo> cache =
			new Dictionary<(System.Type, string, System.Type), MethodInfo>();

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options) {
			if (!Object.Alive(go) || !go.activeInHierarchy) return;
			if (!Deliver(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options) {
			if (!Object.Alive(go) || !go.activeInHierarchy) return;
			bool got = false;
			foreach (GameObject g in Engine.ActiveSubtree(go))
				if (Object.Alive(g) && g.activeInHierarchy) got |= Deliver(g, name, value, hasValue);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		static bool Deliver(GameObject go, string name, object value, bool hasValue) {
			bool got = false;
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour mb) || !Object.Alive(mb)) continue;
				MethodInfo mi = Lookup(mb.GetType(), name, hasValue, value);
				if (mi == null) continue;
				got = true;
				try {
					mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 1 ? new[] { value } : null, null);
				} catch (System.Exception e) { Debug.LogException(e); }
			}
			return got;
		}

		// With a value: a one-parameter method that accepts it, else a method without parameters.
		static MethodInfo Lookup(System.Type type, string name, bool hasValue, object value) {
			System.Type argType = hasValue ? (value == null ? typeof(void) : value.GetType()) : null;
			var key = (type, name, argType);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			if (hasValue) {
				for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (mi.Name != name) continue;
						ParameterInfo[] ps = mi.GetParameters();
						if (ps.Length != 1) continue;
						System.Type pt = ps[0].ParameterType;
						if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) { found = mi; break; }
					}
			}
			if (found == null) found = Engine.FindMethod(type, name, 0);
			cache[key] = found;
			return found;
		}
	}
}
