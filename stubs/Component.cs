// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (enabled state, Invoke,
// coroutines, messages). Script messages (Awake, OnEnable, Start, Update...) are found by reflection.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject.m_transform;
		public override string name {
			get => m_gameObject != null ? m_gameObject.name : base.name;
			set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
		}
		public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
		public bool CompareTag(string t) => m_gameObject.tag == t;

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public Component GetComponent(System.Type type) => m_gameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

		public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => m_gameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => m_gameObject.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => m_gameObject.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
			m_gameObject.BroadcastMessage(methodName, parameter, options);
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled {
			get => m_enabled;
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && Engine.IsLive(m_gameObject)) {
					if (value && !mb.enabledState) Engine.DoEnable(mb);
					else if (!value && mb.enabledState) Engine.DoDisable(mb);
				}
			}
		}

		public bool isActiveAndEnabled => m_enabled && Alive(this) && m_gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enabledState, started, inLive;
		internal ScriptType script;             // the type's cached message methods
		internal System.Action updateCall, fixedCall, lateCall, guiCall;

		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		/// <summary>
		/// This form passes no argument to the method in this stub, while Unity's
		/// StartCoroutine(string, object) can hand one value to the coroutine method.
		/// </summary>
		public Coroutine StartCoroutine(string methodName) {
			System.Reflection.MethodInfo mi = Engine.FindMethod(GetType(), methodName, 0);
			if (mi == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)mi.Invoke(this, null));
		}
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
		/// <summary>
		/// Here a coroutine can be stopped only by its Coroutine handle; Unity's StopCoroutine also
		/// takes the IEnumerator or the method name it was started with.
		/// </summary>
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, routine);
	}
}
