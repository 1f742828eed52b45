/*
 * Handles the mini store popup: a GoStore button opens the normal store, and the store-close
 * signal plays a click, closes the modal on this object and clears the scene lock mask. Listeners
 * are added on register and removed on unregister.
 */
using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
	public class GameMiniStoreManager : GameView
	{
		[Inject]
		public GameCommonIdButtonSignal commomIdButtonSignal{get;set;}

		[Inject]
		public GameShowNormalStoreSignal showNormalStoreSignal{ get; set; }

		[Inject]
		public GameSceneLockMaskSignal lockMaskSignal{ get; set; }
		[Inject]
		public SoundManager soundManager{get;set;}

		[Inject]
		public StorePopupCloseSignal storePopupCloseSignal{ get; set; }

		protected override void OnRegister ()
		{
			base.OnRegister ();
			commomIdButtonSignal.AddListener (OnCommonIdButtonClicked);
			storePopupCloseSignal.AddListener (OnCloseBtnClicked);
		}

		protected override void OnUnRegister ()
		{
			commomIdButtonSignal.RemoveListener (OnCommonIdButtonClicked);
			storePopupCloseSignal.RemoveListener (OnCloseBtnClicked);
			base.OnUnRegister ();
		}

		private void OnCommonIdButtonClicked (GameButtonID pTargetId)
		{
			switch (pTargetId) {
			case GameButtonID.GoStore:
				showNormalStoreSignal.Dispatch ();
				break;
			default:
				break;
			}
		}

		private void DestroySelf ()
		{
			Destroy (gameObject);
		}

		public void OnCloseBtnClicked()
		{
			soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);

			// Needs an AppModalView on the same GameObject.
			gameObject.GetComponent<AppModalView> ().Close ();

			lockMaskSignal.Dispatch (false);
		}

	}
}
