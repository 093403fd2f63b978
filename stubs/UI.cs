// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent), UnityEngine.UI (Text, Image, Button)
// and UnityEngine.EventSystems, as plain data. No UI is laid out, so EventSystem raycasts find nothing.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c == call);
		public void RemoveAllListeners() => calls.Clear();
		public int listenerCount => calls.Count;
		public void Invoke() {
			foreach (UnityAction c in calls.ToArray()) c();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	// current is the first enabled EventSystem, as in Unity.
	public class EventSystem : UIBehaviour
	{
		internal static readonly List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current {
			get {
				systems.RemoveAll(s => !Alive(s));
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
		void OnDisable() => systems.Remove(this);

		public bool IsPointerOverGameObject() => false;
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public bool preserveAspect;
		public float fillAmount = 1f;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	// The host's tap invokes onClick when the button is interactable.
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
