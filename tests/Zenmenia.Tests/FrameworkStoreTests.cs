/*
 * Exercises the store flow on a fresh TestHost per test. Products are registered in the IAP and
 * item config models. Billing calls, signal dispatches or an open store popup then drive the store
 * code. The tests read back the raised signals, inventory, settings, banner state, analytics
 * events and AppsFlyer purchases. The billing calls address products by the "com.zen." + id store
 * id that AddProduct builds, so a product must be added before the call that names it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Platform;
using TabTale;
using TabTale.Publishing;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class FrameworkStoreTests
	{
		/// <summary>
		/// Registers an IAP with store id "com.zen." + id, and an item of the same id that links to
		/// it through iapConfigId and grants quantity 2. With withItem false, the IAP has no item,
		/// which gives the orphan purchase in the billing test. The item is returned even when it
		/// isn't added.
		/// </summary>
		static ItemConfigData AddProduct(TestHost host, string id, decimal price, bool noAds = false, bool withItem = true)
		{
			host.Get<IAPConfigModel>().iaps.Add(new IAPConfigData { id = id, iapId = "com.zen." + id, price = price, noAdsIap = noAds });
			var item = new ItemConfigData { id = id, name = id + "Name", category = "Store", iapConfigId = id, quantity = 2 };
			if (withItem)
				host.Get<ItemConfigModel>().items.Add(item);
			return item;
		}

		[Fact]
		public void BillingEventsBecomeSignals()
		{
			using var host = new TestHost();
			AddProduct(host, "noads", 1.99m);
			AddProduct(host, "orphan", 0.99m, withItem: false);
			var billing = (PlatformBilling)host.Get<IBillingService>();
			var got = new List<string>();
			host.Get<PurchasedItemSignal>().AddListener(i => got.Add("bought " + i.id));
			host.Get<PurchaseFailedSignal>().AddListener(i => got.Add("failed " + (i == null ? "null" : i.id)));
			host.Get<PurchaseCancelledSignal>().AddListener(i => got.Add("cancelled " + (i == null ? "null" : i.id)));
			host.Get<PurchasesRestoredSignal>().AddListener(ok => got.Add("restored " + ok));
			host.Get<BillerServiceReadySignal>().AddListener(() => got.Add("ready"));

			// Billing isn't paid yet, so both purchases fail: the known product reports its item,
			// and the unknown store id reports null, as the cancels below do too.
			billing.PurchaseItem("com.zen.noads");
			billing.PurchaseItem("com.zen.none");
			billing.CancelPurchase("com.zen.noads");
			billing.CancelPurchase("com.zen.none");
			billing.RestorePurchases();
			// Every BillerInitState value is reported, but only two "ready" entries are expected,
			// so only some states raise the ready signal.
			foreach (BillerInitState state in Enum.GetValues<BillerInitState>())
				billing.ReportReady(state);
			// Once Paid is set, purchases succeed. The orphan IAP has no item, so it raises no
			// PurchasedItemSignal and shows up only in the log checked below.
			billing.Paid = true;
			billing.PurchaseItem("com.zen.orphan");
			billing.PurchaseItem("com.zen.noads");

			Assert.Equal(new[] { "failed noads", "failed null", "cancelled noads", "cancelled null", "restored True", "ready", "ready", "bought noads" }, got);
			Assert.Contains("BillingServiceEvents.OnPurchasedEvent : orphan", host.Log);
		}

		[Fact]
		public void BuyInAppItemGoesToTheStore()
		{
			using var host = new TestHost();
			AddProduct(host, "dress", 0.99m);
			var failed = new List<ItemConfigData>();
			host.Get<PurchaseFailedSignal>().AddListener(failed.Add);
			var inventory = host.Get<InventoryStateModel>();
			var buy = host.Get<RequestBuyInAppItemSignal>();

			// The first attempt runs before Paid is set, so it fails and nothing reaches the
			// inventory.
			buy.Dispatch(host.Get<IAPConfigModel>().GetIAP("dress"));
			Assert.Equal("dress", Assert.Single(failed).id);
			Assert.False(inventory.HasItem("dress"));
			Assert.Contains("BuyInAppItemCommand.Execute of dress", host.Log);

			((PlatformBilling)host.Get<IBillingService>()).Paid = true;
			buy.Dispatch(host.Get<IAPConfigModel>().GetIAP("dress"));
			Assert.Single(failed);
			// The 2 comes from the quantity that AddProduct puts on the item.
			Assert.Equal(2, inventory.GetQuantity("dress"));
			Assert.True(host.Get<IBillingService>().IsPurchased("com.zen.dress"));
		}

		[Fact]
		public void PurchasedItemsWithoutCostsAreGranted()
		{
			using var host = new TestHost();
			var free = AddProduct(host, "hair", 0.99m);
			var paid = AddProduct(host, "shoes", 0.99m);
			// Giving the item a cost is what keeps the purchase signal from granting it.
			paid.costs.Add(new GameElementData("coins", "currency", 50));
			var purchased = host.Get<PurchasedItemSignal>();
			var inventory = host.Get<InventoryStateModel>();

			purchased.Dispatch(free);
			purchased.Dispatch(free);
			purchased.Dispatch(paid);

			// Each dispatch of the free item adds its quantity of 2, so two dispatches give 4.
			Assert.Equal(4, inventory.GetQuantity("hair"));
			Assert.False(inventory.HasItem("shoes"));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void NoAdsPurchaseHidesTheBanner(bool noAdsIap)
		{
			using var host = new TestHost();
			host.Get<PurchasedItemSignal>().Dispatch(AddProduct(host, "noads", 2.99m, noAdsIap));

			// The IAP's noAdsIap flag alone decides both the NoAds setting and whether the banner
			// keeps showing.
			Assert.Equal(noAdsIap, host.Get<SettingsStateModel>().NoAds);
			Assert.Equal(!noAdsIap, ((PlatformBannerAds)host.Get<IBannerAds>()).IsShowing);
		}

		[Fact]
		public void RestoreSetsTheRestoredFlag()
		{
			using var host = new TestHost();
			var restored = new List<bool>();
			host.Get<PurchasesRestoredSignal>().AddListener(restored.Add);
			// The restored flag lives in PlayerPrefs and starts at 0 on a fresh host.
			Assert.Equal(0, PlayerPrefs.GetInt("restoredPurchases"));

			host.Get<RequestRestoreSignal>().Dispatch();

			Assert.Equal(new[] { true }, restored);
			Assert.Equal(1, PlayerPrefs.GetInt("restoredPurchases"));
			Assert.Contains("Store: restored 0 purchases", host.Log);
			// After the pref is reset, a restore that reports false still sets it back to 1, so
			// the flag is written whatever success value the signal carries.
			PlayerPrefs.SetInt("restoredPurchases", 0);
			host.Get<PurchasesRestoredSignal>().Dispatch(false);
			Assert.Equal(1, PlayerPrefs.GetInt("restoredPurchases"));
		}

		[Fact]
		public void PurchaseIsReportedToAnalyticsAndAppsFlyer()
		{
			using var host = new TestHost();
			var cheap = AddProduct(host, "lipstick", 0.99m);
			var whole = AddProduct(host, "full", 4m);
			var sink = (PlatformAnalytics)host.Get<TabTale.Analytics.IAnalyticsService>();

			host.Get<PurchasedItemSignal>().Dispatch(cheap);
			// Opening the store popup between the two purchases makes its last path segment,
			// "Store_Prefab", appear as the final MoneyPurchase parameter. With no popup open,
			// that parameter is "".
			host.Get<IModalityManager>().Add(new TabTale.Zenmenia.AppModalHandle("UIPrefabs/Store_Prefab"), true);
			host.Get<PurchasedItemSignal>().Dispatch(whole);
			host.ClosePopup();

			var events = sink.Events.FindAll(e => e.type == TabTale.Analytics.AnalyticsEventType.MoneyPurchase);
			Assert.Equal(2, events.Count);
			// Prices reach analytics as 99 for 0.99 and 4 for 4, while AppsFlyer gets the decimal
			// price with the currency appended.
			Assert.Equal(new object[] { "USD", 99, "Store", "lipstickName", "" }, events[0].parameters.Values.Cast<object>());
			Assert.Equal(new object[] { "USD", 4, "Store", "fullName", "Store_Prefab" }, events[1].parameters.Values.Cast<object>());
			Assert.Equal(new[] { "0.99 USD", "4 USD" }, ((PlatformAppsFlyer)host.Get<IAppsFlyer>()).Purchases);
			// Closing the popup clears the modal name again.
			Assert.Equal("", host.Get<IModalityManager>().ModalName);
		}
	}
}
