/*
 * Relays Unity's pointer events to two overridable hooks: a click goes to ProcessButtonClick,
 * while press and release both go to ProcessButtonPress, told apart by its flag.
 */
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameUIButtonView : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		public void OnPointerClick(PointerEventData eventData)
		{
			ProcessButtonClick(eventData);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			ProcessButtonPress(eventData, true);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			ProcessButtonPress(eventData, false);
		}

		protected virtual void ProcessButtonClick(PointerEventData eventData)
		{
		}

		protected virtual void ProcessButtonPress(PointerEventData eventData, bool pressDown)
		{
		}
	}
}
