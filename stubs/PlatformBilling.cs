// Stand-in for the platform store's billing plugin: answers unpaid (purchases fail, nothing is owned,
// restore succeeds with nothing); prices and currency come from the IAP config data.
using System;
using System.Collections.Generic;
using System.Globalization;
using TabTale;
using UnityEngine;

namespace Platform
{
	public class PlatformBilling : IBillingService
	{
		[Inject]
		public IAPConfigModel iapConfigModel { get; set; }

		/// <summary>Set by tests only: the user pays for what is bought.</summary>
		public bool Paid { get; set; }

		readonly HashSet<string> owned = new HashSet<string>();

		public event Action<InAppPurchasableItem> OnPurchasedEvent;
		public event Action<InAppPurchasableItem> OnPurchaseFailedEvent;
		public event Action<InAppPurchasableItem> OnPurchaseCancelledEvent;
		public event Action<bool> OnTransactionsRestoredEvent;
		public event Action<BillerInitState> OnBillerReadyEvent;

		public void PurchaseItem(string productId)
		{
			IAPConfigData iap = Find(productId);
			var item = new InAppPurchasableItem { id = iap != null ? iap.id : productId };
			if (Paid && iap != null)
			{
				owned.Add(iap.id);
				Debug.Log("Store: purchased " + productId);
				OnPurchasedEvent?.Invoke(item);
			}
			else
			{
				Debug.Log("Store: purchase of " + productId + " failed, not paid");
				OnPurchaseFailedEvent?.Invoke(item);
			}
		}

		/// <summary>The store's callback when the user closes the payment sheet.</summary>
		public void CancelPurchase(string productId)
		{
			IAPConfigData iap = Find(productId);
			OnPurchaseCancelledEvent?.Invoke(new InAppPurchasableItem { id = iap != null ? iap.id : productId });
		}

		/// <summary>The store's callback when it has connected.</summary>
		public void ReportReady(BillerInitState state)
		{
			OnBillerReadyEvent?.Invoke(state);
		}

		public void RestorePurchases()
		{
			Debug.Log("Store: restored " + owned.Count + " purchases");
			OnTransactionsRestoredEvent?.Invoke(true);
		}

		public bool IsPurchased(string productId)
		{
			IAPConfigData iap = Find(productId);
			return Paid && iap != null && owned.Contains(iap.id);
		}

		public bool IsConsumable(string productId)
		{
			IAPConfigData iap = Find(productId);
			return iap != null && iap.consumable;
		}

		public decimal GetPriceInLocalCurrency(string productId)
		{
			IAPConfigData iap = Find(productId);
			return iap == null ? 0 : iap.price;
		}

		public string GetISOCurrencySymbol(string productId)
		{
			IAPConfigData iap = Find(productId);
			return iap == null ? string.Empty : iap.currency;
		}

		public string GetLocalizedPriceString(string productId)
		{
			IAPConfigData iap = Find(productId);
			return iap == null ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0} {1:0.00}", iap.currency, iap.price);
		}

		IAPConfigData Find(string productId)
		{
			return iapConfigModel.iaps.Find(iap => iap.iapId == productId || iap.id == productId);
		}
	}
}
