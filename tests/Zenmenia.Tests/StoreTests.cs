/*
 * Store tests build the store UI in code, with one buy button and one price label per product, and
 * register the full store under the resource path the game loads it from. Purchases are driven by
 * simulated pointer taps. The Paid flag on PlatformBilling decides whether a purchase succeeds.
 * Failures are gathered from PurchaseFailedSignal. The tests check labels, inventory, analytics
 * and AppsFlyer records, how the mini store picks its products per scene, the no-connection popup,
 * owned and consumable items, and the debug buttons.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Platform;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using StoreType = TabTale.Zenmenia.StoreType;

namespace Zenmenia.Tests
{
	public class StoreTests
	{
		/// <summary>
		/// Label and price arrays follow this enum order; Spa is the seventh value, since buying it
		/// turns only the last label to Unlocked.
		/// </summary>
		static readonly GameProductId[] AllProducts = (GameProductId[])System.Enum.GetValues(typeof(GameProductId));

		/// <summary>A store as the art has it (inactive until placed): one buy button with its price label per product.</summary>
		static GameObject BuildStore(string name, StoreType type)
		{
			var store = new GameObject(name);
			// Built inactive so the views' Awake and OnEnable wait until the fields below are set.
			store.SetActive(false);
			foreach (GameProductId product in AllProducts)
			{
				var go = new GameObject(product.ToString());
				go.transform.SetParent(store.transform);
				var view = go.AddComponent<GameBuyButtonView>();
				// A persistent listener makes a tap reach the view through the Button's click, as
				// a wired prefab would.
				go.AddComponent<Button>().onClick.AddPersistentListener(view, "OnClick");
				view.targetProductId = product;
				view.storeType = type;
				view.tweenScale = true;
				view.price = new GameObject("Price").AddComponent<Text>();
				view.price.transform.SetParent(go.transform);
			}
			return store;
		}

		/// <summary>The full store prefab, opened by GameShowNormalStoreSignal (the map's store tap, the mini store's GoStore).</summary>
		internal static void RegisterStore()
		{
			GameObject prefab = BuildStore("Store_Prefab", StoreType.Normal);
			Resources.Register("UIPrefabs/Store_Prefab", prefab);
			prefab.SetActive(true);
		}

		/// <summary>
		/// The store is registered after the host exists, because the host's constructor resets the
		/// engine.
		/// </summary>
		static TestHost HostWithStore(System.Action setup = null)
		{
			var host = new TestHost(setup);
			RegisterStore();
			return host;
		}

		static GameObject OpenStore(TestHost host)
		{
			host.Get<GameShowNormalStoreSignal>().Dispatch();
			return GameObject.Find("Store_Prefab");
		}

		static GameBuyButtonView Button(GameObject store, GameProductId product)
		{
			// Inactive buttons are included, so products the mini store hides can still be found;
			// First throws if the product has no button.
			return store.GetComponentsInChildren<GameBuyButtonView>(true).First(b => b.targetProductId == product);
		}

		static string[] Labels(GameObject store)
		{
			return AllProducts.Select(p => Button(store, p).price.text).ToArray();
		}

		static void Tap(GameObject go)
		{
			// Sends down, up and click in order, as a real tap would, so press and click handlers
			// both run.
			var e = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute(go, e, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(go, e, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.Execute(go, e, ExecuteEvents.pointerClickHandler);
		}

		internal static void Buy(GameObject store, GameProductId product)
		{
			Tap(Button(store, product).gameObject);
		}

		static string Id(TestHost host, GameProductId product)
		{
			return host.Get<GameData>().GetProductBundleIdentifier(product);
		}

		/// <summary>
		/// Only failures raised after this call are collected.
		/// </summary>
		static List<string> Failures(TestHost host)
		{
			var failed = new List<string>();
			host.Get<PurchaseFailedSignal>().AddListener(item => failed.Add(item.id));
			return failed;
		}

		[Fact]
		public void StoreButtonsShowPricesBuyThroughTheStoreAndUnlockOnPayment()
		{
			using var host = HostWithStore();
			GameObject store = OpenStore(host);
			var inventory = host.Get<InventoryStateModel>();
			var failed = Failures(host);
			// Initial labels in AllProducts order, before anything is bought.
			string[] prices = { "USD 7.99", "USD 2.99", "USD 1.99", "USD 1.99", "USD 1.99", "USD 0.99", "USD 0.99" };
			Assert.Equal(prices, Labels(store));

			// Billing is unpaid, so both buys fail, each is reported by id, and labels and
			// inventory stay unchanged.
			Buy(store, GameProductId.Spa);
			Buy(store, GameProductId.Photo);
			Assert.Equal(new[] { Id(host, GameProductId.Spa), Id(host, GameProductId.Photo) }, failed);
			Assert.Equal(prices, Labels(store));
			Assert.All(AllProducts, p => Assert.False(inventory.HasItem(Id(host, p))));

			((PlatformBilling)host.Get<IBillingService>()).Paid = true;
			Buy(store, GameProductId.Spa);
			// A paid Spa buy changes only its own label; it adds one to the purchase count and
			// does not set NoAds.
			Assert.Equal(prices.Take(6).Append("Unlocked"), Labels(store));
			Assert.True(inventory.HasItem(Id(host, GameProductId.Spa)));
			Assert.Equal(1, host.Get<GameRecordStateModel>().totalPurchaseNum);
			Assert.False(host.Get<SettingsStateModel>().NoAds);

			// Buying the full version unlocks every product and NoAds, and the store is still open
			// two frames later.
			Buy(store, GameProductId.FullVersion);
			host.Step(2);
			Assert.True(store.activeInHierarchy);
			Assert.All(Labels(store), label => Assert.Equal("Unlocked", label));
			Assert.All(AllProducts, p => Assert.True(inventory.HasItem(Id(host, p))));
			Assert.True(host.Get<SettingsStateModel>().NoAds);
			var sink = (PlatformAnalytics)host.Get<TabTale.Analytics.IAnalyticsService>();
			// Only the two paid purchases reach analytics and AppsFlyer, both tagged with the
			// store they came from; the failed taps record nothing.
			Assert.Equal(new object[] { "Spa", "Full Version" }, sink.Events.Where(e => e.type == TabTale.Analytics.AnalyticsEventType.MoneyPurchase).Select(e => e.parameters["itemId"]));
			Assert.All(sink.Events.Where(e => e.type == TabTale.Analytics.AnalyticsEventType.MoneyPurchase), e => Assert.Equal("Store_Prefab", e.parameters["purchaseLocation"]));
			Assert.Equal(new[] { "0.99 USD", "7.99 USD" }, ((PlatformAppsFlyer)host.Get<IAppsFlyer>()).Purchases);
			// Paid buys add no failures to the two from before.
			Assert.Equal(2, failed.Count);
		}

		static GameObject BuildMiniStore()
		{
			GameObject store = BuildStore("MiniStore", StoreType.Mini);
			// Added while the store is still inactive, so the manager sets up only after the
			// GoStore child exists.
			store.AddComponent<AppModalView>();
			store.AddComponent<GameMiniStoreManager>();
			var goStore = new GameObject("GoStore");
			goStore.transform.SetParent(store.transform);
			goStore.AddComponent<GameSwitchCommonIdButtonView>().selfButtonId = GameButtonID.GoStore;
			store.SetActive(true);
			return store;
		}

		/// <summary>The scene the host fills with a mini store.</summary>
		static GameObject EnterWithMiniStore(TestHost host, GameSceneId scene)
		{
			GameObject store = null;
			// The host calls the filler when the scene loads, and the closure captures the mini
			// store it builds.
			EngineHost.SceneFiller = name => store = BuildMiniStore();
			host.Enter(scene, 2);
			return store;
		}

		static GameProductId[] Shown(GameObject store)
		{
			// Uses activeSelf so only the buttons the manager left on are returned.
			return store.GetComponentsInChildren<GameBuyButtonView>(true).Where(b => b.gameObject.activeSelf).Select(b => b.targetProductId).ToArray();
		}

		[Fact]
		public void MiniStoreShowsItsSceneProductAndTheFullVersionOpensTheStoreAndCloses()
		{
			using var host = HostWithStore();
			var inventory = host.Get<InventoryStateModel>();
			var masks = new List<bool>();
			host.Get<GameSceneLockMaskSignal>().AddListener(masks.Add);
			GameObject mini = EnterWithMiniStore(host, GameSceneId.Spa);
			// In the Spa scene the mini store offers the full version and Spa, and the scene is
			// locked.
			Assert.Equal(new[] { GameProductId.FullVersion, GameProductId.Spa }, Shown(mini));
			Assert.True(host.Get<GameMainController>().getCurSceneLock);

			Buy(mini, GameProductId.Spa);
			// Billing is still unpaid, so the mini store buy grants nothing.
			Assert.False(inventory.HasItem(Id(host, GameProductId.Spa)));

			// GoStore opens the full store as the current modal on top of the mini store.
			Tap(mini.transform.Find("GoStore").gameObject);
			Assert.Equal("Store_Prefab", host.Get<IModalityManager>().ModalName);
			GameObject store = GameObject.Find("Store_Prefab");
			((PlatformBilling)host.Get<IBillingService>()).Paid = true;
			Buy(store, GameProductId.Spa);
			// One frame after the paid Spa buy, the scene unlocks and the mini store is destroyed,
			// Unity's null check reports it gone, the full store stays, and the lock mask is sent
			// once with false.
			host.Step(1);
			Assert.False(host.Get<GameMainController>().getCurSceneLock);
			Assert.True(mini == null);
			Assert.True(store != null);
			Assert.Equal(new[] { false }, masks);

			mini = EnterWithMiniStore(host, GameSceneId.Dress);
			// The Dress scene maps its mini store to the dress-up item.
			Assert.Equal(new[] { GameProductId.FullVersion, GameProductId.DressupItem }, Shown(mini));
			// Buying the full version straight from the mini store closes it and unlocks every
			// product.
			Buy(mini, GameProductId.FullVersion);
			host.Step(1);
			Assert.True(mini == null);
			Assert.Equal(new[] { false, false }, masks);
			Assert.All(AllProducts, p => Assert.True(inventory.HasItem(Id(host, p))));
		}

		[Fact]
		public void WithoutAConnectionTheNoConnectionPopupShowsAndNothingIsBought()
		{
			// Reachability is set in setup, so the context starts offline.
			using var host = HostWithStore(() => Application.internetReachability = NetworkReachability.NotReachable);
			GameObject store = OpenStore(host);
			var failed = Failures(host);
			((PlatformBilling)host.Get<IBillingService>()).Paid = true;

			Buy(store, GameProductId.Photo);

			Assert.Equal("NoConnection_Prefab", host.Get<IModalityManager>().ModalName);
			// No failure and no BuyInAppItemCommand in the log mean the purchase never started;
			// only the popup was shown.
			Assert.Empty(failed);
			Assert.DoesNotContain("BuyInAppItemCommand", host.Log);
			Assert.False(host.Get<InventoryStateModel>().HasItem(Id(host, GameProductId.Photo)));
		}

		[Fact]
		public void OwnedProductsShowUnlockedAndAreNotBoughtAgain()
		{
			using var host = HostWithStore();
			var billing = (PlatformBilling)host.Get<IBillingService>();
			billing.Paid = true;
			// Every product but the first is bought at billing before the store opens, and the
			// store still shows every label as Unlocked.
			foreach (GameProductId p in AllProducts.Skip(1))
				billing.PurchaseItem(Id(host, p));

			GameObject store = OpenStore(host);
			Assert.All(Labels(store), label => Assert.Equal("Unlocked", label));
			Assert.True(host.Get<InventoryStateModel>().HasItem(Id(host, GameProductId.FullVersion)));
			Buy(store, GameProductId.FullVersion);
			Buy(store, GameProductId.Spa);
			// Split gives one more piece than there are matches, so each of the two taps logs the
			// message once and nothing is bought again.
			Assert.Equal(2, host.Log.Split("Is Already Buy Item").Length - 1);
			Assert.DoesNotContain("BuyInAppItemCommand", host.Log);
		}

		[Fact]
		public void ABoughtConsumableKeepsItsPrice()
		{
			using var host = HostWithStore();
			// Marked consumable before the store opens, so its button treats the product as
			// consumable from the start.
			host.Get<IAPConfigModel>().GetIAP(Id(host, GameProductId.NoAds)).consumable = true;
			GameObject store = OpenStore(host);
			((PlatformBilling)host.Get<IBillingService>()).Paid = true;

			Buy(store, GameProductId.NoAds);
			Buy(store, GameProductId.Photo);

			// The consumable keeps its price after a paid buy but is still granted; the
			// non-consumable Photo turns Unlocked.
			Assert.Equal("USD 2.99", Button(store, GameProductId.NoAds).price.text);
			Assert.Equal("Unlocked", Button(store, GameProductId.Photo).price.text);
			Assert.True(host.Get<InventoryStateModel>().HasItem(Id(host, GameProductId.NoAds)));
		}

		[Fact]
		public void DebugTestButtonStepsAndTheHiddenGodButtonCannotBeTapped()
		{
			using var host = new TestHost();
			var inventory = host.Get<InventoryStateModel>();
			var record = host.Get<GameRecordStateModel>();
			var buttons = new GameObject("DebugButtons");
			buttons.SetActive(false);
			var test = buttons.AddComponent<GameBuyTestButtonView>();
			var god = new GameObject("God");
			god.transform.SetParent(buttons.transform);
			god.AddComponent<GameBuyGodResetButtonView>();
			new GameObject("Label").AddComponent<Text>().transform.SetParent(god.transform);
			buttons.SetActive(true);

			test.OnClick();
			test.OnClick();
			// Two clicks of the test button leave a quantity of 4.
			Assert.Equal(4, inventory.GetQuantity("GoldRoger_02"));

			// The god button hides itself on activation, so the tap below changes nothing: the
			// label, the counter and the full version all stay as they were.
			Assert.False(god.activeSelf);
			Tap(god);
			Assert.False(inventory.HasItem(Id(host, GameProductId.FullVersion)));
			Assert.Equal(("God", 0), (god.GetComponentInChildren<Text>(true).text, record.IsGodOrReset));
		}
	}
}
