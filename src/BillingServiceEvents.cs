/*
 * Turns billing service callbacks into the app's signals, mapping each purchased item id to its
 * item config on the way.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale
{
	public class BillingServiceEvents
	{
		[Inject]
		public IBillingService									billingService {get;set;}

		[Inject]
		public PurchasedItemSignal								purchasedItemSignal {get;set;}

		[Inject]
		public PurchaseFailedSignal								purchaseFailedSignal {get;set;}

		[Inject]
		public PurchaseCancelledSignal							purchasedCancelledSignal {get;set;}

		[Inject]
		public PurchasesRestoredSignal							purchasesRestoredSignal {get;set;}

		[Inject]
        public BillerServiceReadySignal							billerServiceReadySignal {get;set;}
		
		[Inject]
		public ItemConfigModel									itemConfigModel {get;set;}


		/// <summary>
		/// Runs once injection is complete, so billingService and the signals are set before any
		/// handlers are attached.
		/// </summary>
		[PostConstruct]
		public void Init()
		{

			AddListeners();

		}
		protected void AddListeners()
		{
			billingService.OnPurchasedEvent += (InAppPurchasableItem item) => 
			{
				Debug.Log ("BillingServiceEvents.OnPurchasedEvent : " + item.id);

				// The purchase signal fires only when an item config matches the id, so unknown
				// items are just logged.
				ItemConfigData itemConfigData = itemConfigModel.GetItemByIapConfigId (item.id);
				if (itemConfigData != null) {
					purchasedItemSignal.Dispatch (itemConfigData);
				}
			};

			billingService.OnPurchaseFailedEvent += (InAppPurchasableItem item) => 
			{
				Debug.Log ("BillingServiceEvents.OnPurchaseFailedEvent : " + item.id);

				// Unlike the purchase handler, there is no null check here, so listeners get
				// whatever the lookup returns.
				ItemConfigData itemConfigData = itemConfigModel.GetItemByIapConfigId (item.id);

				purchaseFailedSignal.Dispatch (itemConfigData);
			};

			billingService.OnPurchaseCancelledEvent += (InAppPurchasableItem item) => 
			{
				Debug.Log ("BillingServiceEvents.OnPurchaseCancelledEvent : " + item.id);
				// As with failures, the lookup result is dispatched without a null check.
				ItemConfigData itemConfigData = itemConfigModel.GetItemByIapConfigId (item.id);

				purchasedCancelledSignal.Dispatch (itemConfigData);
			};

			billingService.OnTransactionsRestoredEvent += (bool success) => 
			{
				purchasesRestoredSignal.Dispatch(success);
			};

			billingService.OnBillerReadyEvent += (BillerInitState state) =>
			{
				// Success_With_Errors counts as ready, and any other state dispatches nothing.
				if (state == BillerInitState.Success || state == BillerInitState.Success_With_Errors)
				{
					billerServiceReadySignal.Dispatch();
				}
			};
		}
	}

	public class PurchasedItemSignal : Signal<ItemConfigData> {}
	public class PurchaseFailedSignal : Signal<ItemConfigData> {}
	public class PurchaseCancelledSignal : Signal<ItemConfigData> {}
	public class BillerServiceReadySignal : Signal {}
	public class PurchasesRestoredSignal : Signal<bool> {}
}
