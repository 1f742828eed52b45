// Stand-in for the engine's event system (UnityEngine.EventSystems): pointer-over as the host sets it, pointer data, handlers.
using System;

namespace UnityEngine.EventSystems
{
	/// <summary>IsPointerOverGameObject answers what the host set (pointerOverUI) for the coming frames.</summary>
	public class EventSystem : MonoBehaviour
	{
		static EventSystem instance;
		public static bool pointerOverUI;

		public static EventSystem current
		{
			get
			{
				// Unlike Unity, where current is the enabled EventSystem and is null when there is
				// none, the first read here constructs one.
				if (instance == null)
					instance = new EventSystem();
				return instance;
			}
		}

		/// <summary>
		/// Unity raycasts the pointer against UI objects; here both overloads just return the
		/// pointerOverUI flag.
		/// </summary>
		public bool IsPointerOverGameObject() { return pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) {}
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}
	}

	public interface IEventSystemHandler {}
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>For the host: sends an event to every handler of type T on the target object.</summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T>(T handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (!target.activeInHierarchy)
				return false;
			T[] handlers = Array.FindAll(target.GetComponents<T>(), h => !(h is Behaviour) || ((Behaviour)(object)h).enabled);
			foreach (T h in handlers)
				functor(h, eventData);
			return handlers.Length > 0;
		}
	}
}
