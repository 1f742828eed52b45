/*
 * Applies a no-ads purchase. Items with no IAP config id are ignored. For other items, the FakeIAP
 * entry is checked, and when it is flagged as no-ads, the banner is hidden and the no-ads setting
 * is stored.
 */
using strange.extensions.command.impl;
using Testing;
using TabTale.Publishing;
using UnityEngine;

namespace TabTale
{
	public class PurchaseNoAdsCommand : Command
	{
		[Inject]
		public ItemConfigModel itemConfigModel{ get; set; }
		
		[Inject]
		public SettingsStateModel settingsStateModel{ get; set; }

        [Inject]
        public IBannerAds bannerAds { get; set; }

        [Inject]
        public ItemConfigData itemConfigData{ get; set; }

		public PurchaseNoAdsCommand()
		{
		}

        override public void Execute()
        {
            if (string.IsNullOrEmpty(itemConfigData.iapConfigId) == false)
            {
                // The lookup is keyed by the item's id, not by its iapConfigId, which only gates
                // entry to this branch.
                FakeIAP fakeIAP = itemConfigModel.GetIAPConfigData(itemConfigData.id);
                if (fakeIAP.noAdsIap == true)
                {
                    Debug.Log("PurchaseNoAdsCommand of " + itemConfigData);
                    (this.bannerAds as IBannerAds).Hide();
                    settingsStateModel.SetNoAds();
                }
            }
		}
	}
}
