/*
 * Each popup opened through Open is kept in openPopups together with the action to run when it
 * closes. Update polls every handle each frame, and once one reports not open it removes that
 * handle and runs the action. Store handles are also kept in stores, so OnStoreClosed can drop
 * them from openPopups when the store close signal arrives.
 */
using System;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Opens the store, rate-us and phone message popups on their signals. When one is no longer
	/// open its close signal goes out once; a store closed by StorePopupCloseSignal itself is not
	/// signalled again.
	/// </summary>
	public class GamePopupView : GameView
	{
		[Inject]
		public IModalityManager modalityManager { get; set; }
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public GameShowNormalStoreSignal showStoreSignal { get; set; }
		[Inject]
		public StorePopupCloseSignal storeCloseSignal { get; set; }
		[Inject]
		public GameShowRateUsSignal showRateUsSignal { get; set; }
		[Inject]
		public RateUsCloseSignal rateUsCloseSignal { get; set; }
		[Inject]
		public GamePhoneMessageSignal showMessageSignal { get; set; }
		[Inject]
		public GamePhoneMessageDestorySignal messageCloseSignal { get; set; }

		readonly Dictionary<IModalHandle, Action> openPopups = new Dictionary<IModalHandle, Action>();
		readonly List<IModalHandle> stores = new List<IModalHandle>();

		protected override void OnRegister()
		{
			base.OnRegister();
			showStoreSignal.AddListener(OnShowStore);
			storeCloseSignal.AddListener(OnStoreClosed);
			showRateUsSignal.AddListener(OnShowRateUs);
			showMessageSignal.AddListener(OnShowMessage);
		}

		protected override void OnUnRegister()
		{
			showStoreSignal.RemoveListener(OnShowStore);
			storeCloseSignal.RemoveListener(OnStoreClosed);
			showRateUsSignal.RemoveListener(OnShowRateUs);
			showMessageSignal.RemoveListener(OnShowMessage);
			base.OnUnRegister();
		}

		void Update()
		{
			// Loops over a copy of the keys because entries are removed during the loop.
			// TryGetValue is needed because closing a store dispatches StorePopupCloseSignal,
			// whose handler can remove other store handles still in the copy.
			foreach (IModalHandle popup in new List<IModalHandle>(openPopups.Keys))
			{
				Action closed;
				if (!popup.IsOpen && openPopups.TryGetValue(popup, out closed))
				{
					openPopups.Remove(popup);
					stores.Remove(popup);
					closed();
				}
			}
		}

		IModalHandle Open(string prefabPath, Action closed)
		{
			IModalHandle popup = modalityManager.Add(new AppModalHandle(prefabPath), true);
			openPopups[popup] = closed;
			return popup;
		}

		void OnShowStore()
		{
			stores.Add(Open("UIPrefabs/Store_Prefab", storeCloseSignal.Dispatch));
		}

		void OnStoreClosed()
		{
			// Any other stores still open are forgotten too, so none of them signals a close
			// later.
			foreach (IModalHandle store in stores)
				openPopups.Remove(store);
			stores.Clear();
		}

		void OnShowRateUs()
		{
			Open("UIPrefabs/RateUs_Prefab", rateUsCloseSignal.Dispatch);
		}

		void OnShowMessage()
		{
			PhoneMsgType message = gameData.useCurMsg;
			// Picked when the popup opens: a daily invitation leads to TShow, and any other
			// message leads to MainMapScene. The close signal reports these captured values.
			GameSceneId scene = message == PhoneMsgType.DailyInviation ? GameSceneId.TShow : GameSceneId.MainMapScene;
			Open("UIPrefabs/PhoneMessage_Prefab", () => messageCloseSignal.Dispatch(scene, message));
		}
	}
}
