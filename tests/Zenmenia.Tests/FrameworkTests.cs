/*
 * Checks smaller framework services inside a TestHost. Signals dispatched through the host reach
 * commands that call the Platform service classes, and the tests read back what those classes
 * recorded or what the host logged. Value types such as the realtime DTOs, store types, element
 * lists and asset data are tested directly. Frame-driven behaviour is advanced with host.Step.
 * Several tests clear sink.Events first so that events logged while the host starts don't count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Platform;
using TabTale;
using TabTale.Analytics;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class FrameworkTests
	{
		/// <summary>
		/// Flattens an analytics entry to its type, name and comma-joined parameter values, so a
		/// whole sequence of events compares as strings.
		/// </summary>
		static string Describe(PlatformAnalytics.Entry e)
		{
			return e.type + " " + e.name + " " + string.Join(",", e.parameters.Values.Cast<object>());
		}

		/// <summary>
		/// A second provider that records, on every LogEvent call, how many events the first
		/// provider already holds. A rising 1..n sequence shows the first provider is always called
		/// before it. Init only sets a flag, so the test can see whether registration initialises
		/// it.
		/// </summary>
		class LateProvider : IAnalyticsProvider
		{
			public PlatformAnalytics first;
			public bool initialised;
			public readonly List<int> seen = new List<int>();
			public void Init() { initialised = true; }
			public void LogEvent(string eventName, Dictionary<string, object> eventParams) { seen.Add(first.Events.Count); }
			public void LogEvent(AnalyticsEventType eventType, string eventName, Dictionary<string, object> eventParams) { seen.Add(first.Events.Count); }
		}

		[Fact]
		public void CurrencyChangesAreReported()
		{
			using var host = new TestHost();
			var sink = (PlatformAnalytics)host.Get<IAnalyticsService>();
			sink.Events.Clear();
			host.Get<CurrencyIncreasingSignal>().Dispatch(new GameElementData("coins", "currency", 30));
			host.Get<CurrencyDecreasingSignal>().Dispatch(new GameElementData("gems", "currency", 5));

			// Each currency change becomes a resource event whose parameters are the key, the
			// amount, "Currency" and the key again.
			Assert.Equal(new[] { "GainedResources GainedResources coins,30,Currency,coins", "LostResources LostResources gems,5,Currency,gems" }, sink.Events.Select(Describe));
		}

		[Fact]
		public void AnalyticsServiceReachesEveryProviderInOrder()
		{
			using var host = new TestHost();
			var analytics = host.Get<AnalyticsService>();
			var sink = (PlatformAnalytics)host.Get<IAnalyticsService>();
			sink.Events.Clear();
			var late = new LateProvider { first = sink };
			analytics.RegisterProvider(late);

			analytics.MoneyPurchase("USD", 1, "pack", "gold", "store");
			analytics.GainedResources("gems", 2, "Currency", "gems");
			analytics.LostResources("gems", 1, "Currency", "gems");
			analytics.ProgressStarted("w1");
			analytics.ProgressCompleted("w1", "", "B", 3);
			analytics.ProgressFailed("w1", "A", "B");
			analytics.LogDesignEvent("level");
			analytics.LogDesignEvent("level", "", "won");
			analytics.LogDesignEvent("level", "boss", "", 2f);
			analytics.LogDesignEvent("level", "boss", "won");
			analytics.LogEvent("custom", new Dictionary<string, object> { { "k", "v" } });

			Assert.True(sink.Initialised);
			// A provider registered after start-up is never initialised by the service.
			Assert.False(late.initialised);
			// Eleven calls reach the late provider, and each one sees one more event already held
			// by the first provider.
			Assert.Equal(Enumerable.Range(1, 11), late.seen);
			// Design event names join the given parts with ':' up to the first empty part.
			// ("level", "", "won") gives just "level", while ("level", "boss", "", 2f) gives
			// "level:boss" with the value 2 as its parameter.
			Assert.Equal(new[]
			{
				"MoneyPurchase MoneyPurchase USD,1,pack,gold,store", "GainedResources GainedResources gems,2,Currency,gems",
				"LostResources LostResources gems,1,Currency,gems", "Progress Progress started,w1", "Progress Progress completed,w1,B,3",
				"Progress Progress failed,w1,A,B", "Other level ", "Other level ", "Other level:boss 2", "Other level:boss:won ", "Other custom v"
			}, sink.Events.Select(Describe));
		}

		[Fact]
		public void SocialCommandsReachTheSocialService()
		{
			using var host = new TestHost();
			host.Get<ShowAchievementsSignal>().Dispatch();
			host.Get<ShowLeaderboardSignal>().Dispatch();
			host.Get<ShowAchievementsSignal>().Dispatch();
			host.Get<SocialNetworkUserEmailReadySignal>().Dispatch("ada@example.com");
			Assert.Equal("ada@example.com", host.Get<SocialStateModel>().Email);
			// A second email replaces the first one in SocialStateModel.
			host.Get<SocialNetworkUserEmailReadySignal>().Dispatch("bella@example.com");
			host.Get<SocialServiceAuthenticateSignal>().Dispatch(true, "player1");

			// Each dispatch opens its view once and in order, so the repeated achievements request
			// appears twice.
			Assert.Equal(new[] { "achievements", "leaderboard", "achievements" }, ((PlatformSocial)host.Get<ISocialService>()).Opened);
			Assert.Contains("AchievementsButtonCommand: Execute", host.Log);
			Assert.Contains("ShowLeaderboardCommand: Execute", host.Log);
			Assert.Equal("bella@example.com", host.Get<SocialStateModel>().Email);
		}

		[Fact]
		public void VibratesWhenTheSettingIsOn()
		{
			using var host = new TestHost();
			// Handheld.vibrations is a static counter that keeps counting across tests, so only
			// the difference is checked.
			int before = Handheld.vibrations;
			host.Get<VibrationSignal>().Dispatch();
			host.Get<VibrationSignal>().Dispatch();

			Assert.Equal(2, Handheld.vibrations - before);
			// The log line shows that a fresh host starts with vibration switched on.
			Assert.Contains("vibration command: vibrationOn = True", host.Log);
		}

		[Fact]
		public void InitDoneAndPause()
		{
			using var host = new TestHost();
			GameApplication app = GameApplication.Instance;
			Assert.Same(host.root.GetComponent<GameApplication>(), app);
			Assert.True(app.StrangeServicesInitDone);
			// Clearing the flag first shows that InitDoneSignal is what sets it.
			app.StrangeServicesInitDone = false;
			host.Get<InitDoneSignal>().Dispatch();
			Assert.True(app.StrangeServicesInitDone);

			// Pause and resume each run the pause command once, counted from the host log.
			EngineHost.SendMessageToAll("OnApplicationPause", true);
			EngineHost.SendMessageToAll("OnApplicationPause", false);
			Assert.Equal(2, host.Log.Split('\n').Count(line => line.Trim() == "OnApplicationPauseCommand -------------------->"));
		}

		[Fact]
		public void RealtimeMessagesReadBack()
		{
			using var host = new TestHost();
			byte[] data = new ReadyDto { level = 7 }.Serialize();
			var ready = new ReadyDto();
			ready.Desserialize(data);
			var over = new GameOverDto();
			over.Desserialize(new GameOverDto { score = 123456 }.Serialize());
			var sync = new SyncRealtimeDto();
			sync.Desserialize(new SyncRealtimeDto { randomSeed = -5 }.Serialize());

			// The level is written as a four-byte little-endian int, so 7 becomes 7, 0, 0, 0.
			Assert.Equal(new byte[] { 7, 0, 0, 0 }, data);
			Assert.Equal(7, ready.level);
			Assert.Equal(123456, over.score);
			Assert.Equal(-5, sync.randomSeed);
			// PingDto carries no payload.
			Assert.Empty(new PingDto().Serialize());
		}

		[Theory]
		[InlineData(RuntimePlatform.Android, "google")]
		[InlineData(RuntimePlatform.IPhonePlayer, "ios")]
		[InlineData(RuntimePlatform.OSXEditor, "ios")]
		public void StoreTypes(RuntimePlatform platform, string store)
		{
			using var host = new TestHost();
			// Application.platform is global state, so it is restored before any assert can fail.
			RuntimePlatform before = Application.platform;
			Application.platform = platform;
			string current = StoreType.CurrentStoreName();
			Application.platform = before;
			// An unknown name creates a new store type that joins Stores, and later lookups of
			// that name return the same instance.
			StoreType custom = StoreType.NameToType("huawei");

			Assert.Equal(store, current);
			Assert.Same(StoreType.Google, StoreType.NameToType("google"));
			Assert.Same(custom, StoreType.NameToType("huawei"));
			Assert.Contains(custom, StoreType.Stores);
			Assert.Contains(StoreType.Amazon, StoreType.Stores);
			Assert.Equal("amazon", StoreType.Amazon.ToString());
		}

		[Fact]
		public void ElementListsMergeByKeyAndType()
		{
			using var host = new TestHost();
			var list = new List<GameElementData>();
			var coins = new GameElementData("coins", "currency", 5);
			// Increase merges entries with the same key and type into the existing object (5 + 3 =
			// 8, and the first instance is kept). A different type under the same key gets its own
			// entry.
			list.Increase(coins);
			list.Increase(new GameElementData("coins", "currency", 3));
			list.Increase(new GameElementData("coins", "item", 1));
			list.Increase(new GameElementData("gems", "currency", 2));

			Assert.Equal(new[] { 8, 1, 2 }, list.Select(e => e.value));
			Assert.Same(coins, list[0]);
			// The element overload finds index 0, the first "coins" entry, even though the
			// coins/item entry sits at 1. The string overload returns -1 for a missing key.
			Assert.Equal(0, list.GetIndex(new GameElementData("coins", "item", 0)));
			Assert.Equal(2, list.GetIndex("gems"));
			Assert.Equal(-1, list.GetIndex("stars"));
		}

		[Fact]
		public void AssetDataClonesAndPrints()
		{
			using var host = new TestHost();
			var asset = new AssetData("a1", AssetType.Texture, "url");
			// The clone is a separate object, so changing its value leaves the original's value as
			// it was.
			var copy = (AssetData)asset.Clone();
			copy.value = "other";

			Assert.NotSame(asset, copy);
			Assert.Equal("[AssetData: Id=a1, Type=Texture, Value=url]", asset.ToString());
			Assert.Equal("[AssetData: Id=a1, Type=Texture, Value=other]", copy.ToString());
		}

		[Fact]
		public void RoutineRunnerRunsOnTheContextView()
		{
			using var host = new TestHost();
			var steps = new List<int>();
			IEnumerator Routine()
			{
				steps.Add(Time.frameCount);
				yield return new WaitForSeconds(0.5f);
				steps.Add(Time.frameCount);
			}
			// The runner runs coroutines on a RoutineRunnerBehaviour attached to the host root.
			host.Get<IRoutineRunner>().StartCoroutine(Routine());

			Assert.NotNull(host.root.GetComponent<RoutineRunnerBehaviour>());
			// With the host's default frame time, three steps don't cover the half-second wait,
			// but eight do.
			host.Step(3);
			Assert.Equal(new[] { 0 }, steps);
			host.Step(5);
			Assert.Equal(2, steps.Count);
		}
			/// <summary>
			/// Each step below is one frame of 0.5 s. The spa offset falls by 0.1 per step from 1.
			/// The haute first mesh climbs 0.5 per step to 1 and holds there while the second mesh
			/// starts moving a step later.
			/// </summary>
			[Fact]
		public void MapTexturesScrollAndWrap()
		{
			using var host = new TestHost();
			var spa = new GameObject("spa").AddComponent<MapSpaUVAnimation>();
			spa.spaMeshRenderer = spa.gameObject.AddComponent<MeshRenderer>();
			var haute = new GameObject("haute").AddComponent<MapHauteUVAnimation>();
			haute.MeshFirst = new GameObject("first").AddComponent<MeshRenderer>();
			haute.MeshSecond = new GameObject("second").AddComponent<MeshRenderer>();
			haute.speed = 1;
			var spaOffsets = new List<float>();
			var hauteOffsets = new List<string>();
			for (int i = 0; i < 4; i++)
			{
				host.Step(1, 0.5f);
				spaOffsets.Add(spa.spaMeshRenderer.material.mainTextureOffset.x);
				hauteOffsets.Add(haute.MeshFirst.material.mainTextureOffset.y + "/" + haute.MeshSecond.material.mainTextureOffset.y);
			}

			// Rounding to three decimals absorbs the float error from the repeated subtraction.
			Assert.Equal(new[] { 1f, 0.9f, 0.8f, 0.7f }, spaOffsets.Select(x => (float)System.Math.Round(x, 3)));
			Assert.Equal(new[] { "0.5/0", "1/0", "1/0", "1/0.5" }, hauteOffsets);
		}
	}
}
