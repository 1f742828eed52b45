/*
 * Maps an item id to its IAP config through the item config's IAP id and dispatches the buy signal
 * with it; when no config is found it only logs a warning.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class StoreManager
	{
		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }

		[Inject]
		public IAPConfigModel iapConfigModel { get; set; }

		[Inject]
		public RequestBuyInAppItemSignal requestBuyInAppItemSignal { get; set; }

		public void PurchaseItem(string itemId)
		{
			IAPConfigData iap = iapConfigModel.GetIAP(itemConfigModel.GetIAPConfigID(itemId));
			if (iap == null)
			{
				Debug.LogWarning("No in-app purchase config for item " + itemId);
				return;
			}
			requestBuyInAppItemSignal.Dispatch(iap);
		}
	}
}
