/*
 * Reports a completed in-app purchase to the analytics service and to AppsFlyer. It resolves the
 * purchased item's IAP config to a store product id, then asks the billing service for that
 * product's currency code and local price.
 */
using strange.extensions.command.impl;
using TabTale.Analytics;
namespace TabTale.Analytics
{
	public class IAPPurchasedAnalyticsCommand : Command
	{
        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

		[Inject]
		public IAPConfigModel iapConfigModel{ get; set; }

		[Inject]
		public ItemConfigData purchasedItem { get; set;}

        [Inject]
        public AnalyticsService analytics { get; set; }

        [Inject]
        public IBillingService billingService { get; set; }
		
        [Inject]
        public IModalityManager modalityManager{ get; set; }

        [Inject]
        public IAppsFlyer appsFlyer { get; set; }

		public override void Execute ()
		{
			IAPConfigData iap = iapConfigModel.GetIAP(purchasedItem.iapConfigId);
			string productId = iap.iapId;

            // The price goes through DecimalToInt, so analytics receives a whole number, while
            // AppsFlyer below gets the decimal price as a string.
            analytics.MoneyPurchase(billingService.GetISOCurrencySymbol(productId), DecimalToInt(billingService.GetPriceInLocalCurrency(productId)), purchasedItem.category, purchasedItem.name, modalityManager.ModalName);

            appsFlyer.ReportPurchase(billingService.GetPriceInLocalCurrency(productId).ToString(), billingService.GetISOCurrencySymbol(productId));
		}

        /// <summary>
        /// Multiplies by ten until no fraction remains, then casts. For example, 4.99 becomes 49.9
        /// and then 499, but 1.5 becomes 15, so the scale depends on the number of decimal places.
        /// </summary>
        int DecimalToInt(decimal f)
        {
            if (f % 1 != 0)
                return DecimalToInt(f * 10);
            return (int)f;
        }
	}
}
