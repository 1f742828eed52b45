using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class PopupTests
	{
		static void ClosePopup(TestHost host)
		{
			Object.FindObjectOfType<AppModalView>().Close();
			host.Step(2);
		}

		[Fact]
		public void PopupsOpenOnTheirSignalsAndSignalTheirCloseOnce()
		{
			using var host = new TestHost();
			var store = new GameObject("Store_Prefab");
			Resources.Register("UIPrefabs/Store_Prefab", store);
			store.AddComponent<GameMiniStoreManager>();
			var modals = host.Get<IModalityManager>();
			var data = host.Get<GameData>();
			var got = new List<string>();
			host.Get<StorePopupCloseSignal>().AddListener(() => got.Add("store closed"));
			host.Get<RateUsCloseSignal>().AddListener(() => got.Add("rate-us closed"));
			host.Get<GamePhoneMessageDestorySignal>().AddListener((scene, msg) => got.Add(msg + " -> " + scene));

			host.Get<GameShowNormalStoreSignal>().Dispatch();
			Assert.Equal("Store_Prefab", modals.ModalName);
			ClosePopup(host);
			Assert.Equal("", modals.ModalName);

			host.Get<GameShowNormalStoreSignal>().Dispatch();
			host.Get<StorePopupCloseSignal>().Dispatch();
			host.Step(2);
			Assert.Equal("", modals.ModalName);

			host.Get<GameShowRateUsSignal>().Dispatch();
			Assert.Equal("RateUs_Prefab", modals.ModalName);
			ClosePopup(host);

			foreach (PhoneMsgType msg in new[] { PhoneMsgType.DailyInviation, PhoneMsgType.FirstPlay })
			{
				data.curMsg = msg;
				host.Get<GamePhoneMessageSignal>().Dispatch();
				Assert.Equal("PhoneMessage_Prefab", modals.ModalName);
				Assert.False(data.hasMsg);
				ClosePopup(host);
			}

			Assert.Equal(new[] { "store closed", "store closed", "rate-us closed", "DailyInviation -> TShow", "FirstPlay -> MainMapScene" }, got);
		}

		[Fact]
		public void ShippedDataLoads()
		{
			using var host = new TestHost();
			var data = host.Get<GameData>();
			var billing = host.Get<IBillingService>();
			var items = host.Get<ItemConfigModel>();

			Assert.Equal(7.99m, billing.GetPriceInLocalCurrency(data.GetProductBundleIdentifier(GameProductId.FullVersion)));
			Assert.Equal(0.99m, billing.GetPriceInLocalCurrency(data.GetProductBundleIdentifier(GameProductId.Spa)));
			foreach (string id in data.GetGameProductIdsDic.Values)
				Assert.NotNull(items.GetIAPConfigData(id));
			Assert.True(items.GetIAPConfigData(data.GetProductBundleIdentifier(GameProductId.NoAds)).noAdsIap);
			Assert.False(items.GetIAPConfigData(data.GetProductBundleIdentifier(GameProductId.Spa)).noAdsIap);
			Assert.All(data.GameDesignDressInfos(GameCharacterTypes.Bella).Where(id => id.StartsWith("dressup_")),
				id => Assert.NotEmpty(items.GetAssetDataTags(id)));

			Assert.Equal("Unlocked", GameLocalization.Get("txt_store_product_unlocked"));
			for (int i = 0; i < 50; i++)
			{
				data.RandromPropertys();
				Assert.DoesNotContain("txt_", data.CurMasterProperty + data.CurDeputyProperty);
			}
			Assert.Equal("coco_super_model_map", CustomSoundMapping.Map.MapBgMusic[0]);
		}
	}
}
