/*
 * Two start-up tests run the game inside a TestHost. The first starts a host, steps frames and
 * records a role, then starts a second host on the same persistent data path to see what a second
 * launch keeps. The second fakes Android with no connection to check that purchase restore waits
 * for reachability.
 */
using System.Collections.Generic;
using Platform;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class StartTests
	{
		[Fact]
		public void NewInstallHoldsInterstitialsBackAndARecordedRoleBecomesCurrent()
		{
			// Kept so the second host reads what the first one wrote, which turns it into a second
			// launch.
			string dataPath;
			using (var host = new TestHost())
			{
				dataPath = UnityEngine.Application.persistentDataPath;
				var main = host.Get<GameMainController>();
				Assert.True(host.Get<GameData>().AppIsNewInstalled);
				Assert.Equal(GameCharacterTypes.Ada, host.Get<GameData>().curRole);
				// At the default 0.1 s per frame, 1190 frames are 119 s and 20 more reach 121 s,
				// so interstitials switch on between those two times.
				host.Step(1190);
				Assert.False(main.shouldShowInsterstitial);
				host.Step(20);
				Assert.True(main.shouldShowInsterstitial);
				Assert.Equal(0, PlayerPrefs.GetInt("restoredPurchases"));
				host.Get<GameRecordStateModel>().SetCharacterRecord(GameCharacterTypes.Kelly, new List<string>());
			}
			using (var host = new TestHost(null, dataPath))
			{
				Assert.False(host.Get<GameData>().AppIsNewInstalled);
				Assert.True(host.Get<GameMainController>().shouldShowInsterstitial);
				Assert.Equal(GameCharacterTypes.Kelly, host.Get<GameData>().curRole);
			}
		}

		[Fact]
		public void OnAndroidTheRestoreWaitsForAConnectionAndGrantsWhatTheStoreOwns()
		{
			// The setup runs before GameRoot is created, so the context starts already on Android
			// and offline.
			using var host = new TestHost(() =>
			{
				UnityEngine.Application.platform = RuntimePlatform.Android;
				UnityEngine.Application.internetReachability = NetworkReachability.NotReachable;
			});
			var data = host.Get<GameData>();
			var inventory = host.Get<InventoryStateModel>();
			string spa = data.GetProductBundleIdentifier(GameProductId.Spa);
			string full = data.GetProductBundleIdentifier(GameProductId.FullVersion);
			var billing = (PlatformBilling)host.Get<IBillingService>();
			billing.Paid = true;
			billing.PurchaseItem(spa);
			// Zeroing the quantity leaves the restore as the only way the item can come back.
			inventory.SetQuantity(spa, 0);
			host.Step(10);
			Assert.Equal(0, PlayerPrefs.GetInt("restoredPurchases"));

			UnityEngine.Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// Once reachable, two frames are enough for the restore to run and set its flag.
			host.Step(2);

			Assert.Equal(1, PlayerPrefs.GetInt("restoredPurchases"));
			Assert.True(inventory.HasItem(spa));
			// Only what billing reports as owned is granted; the full version was never bought.
			Assert.False(inventory.HasItem(full));
			Assert.False(inventory.HasItem(data.GetProductBundleIdentifier(GameProductId.Photo)));
		}
	}
}
