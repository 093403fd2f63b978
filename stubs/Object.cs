// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object. A destroyed Object
// (or one from before Engine.Reset) compares equal to null and is false in `if (obj)`.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool destroyed;
		internal bool pendingDestroy;
		internal readonly int generation = Engine.generation;

		public virtual string name { get => m_name; set => m_name = value; }

		internal static bool Alive(Object o) =>
			!ReferenceEquals(o, null) && !o.destroyed && o.generation == Engine.generation;

		public static bool operator ==(Object a, Object b) {
			bool an = !Alive(a), bn = !Alive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && !Alive(this));
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => Alive(this) ? name + " (" + GetType().FullName + ")" : "null";

		// Copy of a plain asset (Material, Sprite...) for Instantiate.
		internal virtual Object CloneAsset() => (Object)MemberwiseClone();

		public static void Destroy(Object obj) {
			if (!Alive(obj) || obj.pendingDestroy) return;
			obj.pendingDestroy = true;
			Engine.destroyQueue.Add(obj);
		}

		/// <summary>
		/// The body is empty in this stub, so the target is treated like any other object. In Unity
		/// this call keeps the object from being destroyed when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(System.Type type) {
			foreach (GameObject go in Engine.objects) {
				if (!Engine.FindableGO(go)) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && Alive(c)) return c;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> list = new List<T>();
			foreach (GameObject go in Engine.objects) {
				if (!Engine.FindableGO(go)) continue;
				if (go is T g) list.Add(g);
				foreach (Component c in go.components)
					if (c is T t && Alive(c)) list.Add(t);
			}
			return list.ToArray();
		}

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
			Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Cloner.Instantiate(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
			Cloner.Instantiate(original, parent, true, position, rotation);

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object =>
			(T)Cloner.Instantiate(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
			(T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Cloner.Instantiate(original, null, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
			(T)Cloner.Instantiate(original, parent, true, position, rotation);
	}
}
