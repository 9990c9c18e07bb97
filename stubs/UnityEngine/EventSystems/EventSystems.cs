// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer handler interfaces, event data, EventSystem; the host or a test calls the handlers as a click would.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	// Only clicks are sent through the interface; the other handlers are called on the view itself.
	public interface IPointerDownHandler : IEventSystemHandler { }
	public interface IPointerUpHandler : IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { }
	public interface IPointerExitHandler : IEventSystemHandler { }

	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	// Nothing is drawn here, so no UI lies under the pointer and UI raycasts find nothing.
	public class EventSystem : UIBehaviour
	{
		private static EventSystem s_current;
		public static EventSystem current { get { return s_current ? s_current : null; } }

		protected virtual void OnEnable() { if (s_current == null) s_current = this; }
		protected virtual void OnDisable() { if (s_current == this) s_current = null; }

		public bool IsPointerOverGameObject() { return false; }
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
	}
}
