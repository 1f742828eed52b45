/*
 * Contract for store billing. Purchases and restores are requested by product id, and their
 * outcomes come back later through the events. Price, currency and purchased or consumable state
 * are queried directly. GameContext binds it to PlatformBilling.
 */
using System;

namespace TabTale
{
	public interface IBillingService
	{
		event Action<InAppPurchasableItem> OnPurchasedEvent;
		event Action<InAppPurchasableItem> OnPurchaseFailedEvent;
		event Action<InAppPurchasableItem> OnPurchaseCancelledEvent;
		event Action<bool> OnTransactionsRestoredEvent;
		event Action<BillerInitState> OnBillerReadyEvent;

		void PurchaseItem(string productId);
		void RestorePurchases();
		bool IsPurchased(string productId);
		bool IsConsumable(string productId);
		decimal GetPriceInLocalCurrency(string productId);
		string GetISOCurrencySymbol(string productId);
		string GetLocalizedPriceString(string productId);
	}
}
