// Stand-in for the engine's UI (UnityEngine.UI): text, image, button; and UnityEngine's canvas group.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent {}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public bool blocksRaycasts = true;
	}
}
