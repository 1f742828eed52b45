using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The map's phone button: while the map lets it update, it shows when a message waits, and a
	/// click opens that message.
	/// </summary>
	public class UIMessageButtonView : GameUIButtonView
	{
		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public GamePhoneMessageSignal phoneMessageSignal { get; set; }

		public bool canUpdateMsg;

		void Update()
		{
			transform.localScale = canUpdateMsg && gameData.hasMsg ? Vector3.one : Vector3.zero;
		}

		protected override void ProcessButtonClick(PointerEventData eventData)
		{
			if (canUpdateMsg && gameData.hasMsg)
				phoneMessageSignal.Dispatch();
		}
	}
}
