/*
 * Exercises the map scene end to end. Enter installs a scene filler that builds a minimal map
 * hierarchy whenever the level named Map loads, then steps the host a few frames. Taps arrive as
 * gestures at the screen point of a building's world position, so Tap, BuildingAt and the camera
 * pose set in BuildMap must agree. UntilPlay and GoAndBack wait for the message button to become
 * updatable before tapping, because earlier taps are not part of play. Results are read back
 * through host services, the modality manager's modal name and analytics entries flattened to
 * strings.
 */
using System;
using System.Linq;
using Platform;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Zenmenia.Tests
{
	public class MapTests
	{
		/// <summary>
		/// The order here fixes the indexes used by BuildingAt and Tap: 1 is Dress, 2 is Spa, 3 is
		/// TShow and 4 is Store.
		/// </summary>
		static readonly GameSceneId[] Buildings = { GameSceneId.CoverPage, GameSceneId.Dress, GameSceneId.Spa, GameSceneId.TShow, GameSceneId.Store };

		static Vector3 BuildingAt(int i)
		{
			// Places the buildings 0.2 apart, centred on x 0: index 0 sits at -0.4, index 2 at 0
			// and index 4 at 0.4, all at height 0.55 and z -1. That puts them in front of a camera
			// at z 0.83 that is turned 180 degrees.
			return new Vector3(i * 0.2f - 0.4f, 0.55f, -1);
		}

		// The map as the host fills it: camera, buildings in a row (collider, level view, animation), the 3D tag,
		// the daily timer, the message button and the manager (set while inactive, then woken).
		static void BuildMap()
		{
			var camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			// Tap projects through this camera pose with WorldToScreenPoint, so changing it
			// changes where every tap lands.
			camera.transform.localPosition = new Vector3(0.011f, 0.55f, 0.83f);
			camera.transform.localEulerAngles = new Vector3(0, 180, 0);
			var items = new GameObject("map_items");
			var anims = new MapAnimData[Buildings.Length];
			for (int i = 0; i < Buildings.Length; i++)
			{
				var building = new GameObject(Buildings[i].ToString());
				building.transform.SetParent(items.transform);
				building.transform.localPosition = BuildingAt(i);
				// Gives each building a small hit volume; at a spacing of 0.2, neighbouring radii
				// of 0.05 do not overlap.
				building.AddComponent<CapsuleCollider>().radius = 0.05f;
				building.AddComponent<GameLoadLevelModelView>().bulidSceneId = Buildings[i];
				// Anim finds this object by the name id + "_anim", and the tests check its "start"
				// and "end" clips with IsPlaying.
				var anim = new GameObject(Buildings[i] + "_anim").AddComponent<Animation>();
				anim.AddClip(new AnimationClip { length = 1 }, "start");
				anim.AddClip(new AnimationClip { length = 1 }, "end");
				anims[i] = new MapAnimData { sceneId = Buildings[i], animGo = anim.gameObject, animPos = new GameObject("anim_pos").transform, animTarget = building.transform };
				// Each anim_pos is placed at the camera's position, which is already set when the
				// loop runs.
				anims[i].animPos.position = camera.transform.position;
			}
			var daily = new GameObject("DailyTimer").AddComponent<MapDailyTimer>();
			daily.text = daily.gameObject.AddComponent<TextMesh>();
			daily.trans = new[] { new GameObject("lock_tag").transform };
			var manager = new GameObject("MapSceneManager");
			manager.SetActive(false);
			var map = manager.AddComponent<GameMapSceneManager>();
			map.animData = anims;
			map.danceTagUI = new[] { new Map3DUI { text = new GameObject("tag_text"), background = new GameObject("tag_bg") } };
			map.msgBtnView = new GameObject("MessageButton").AddComponent<UIMessageButtonView>();
			manager.SetActive(true);
		}

		static TestHost Enter(Action<TestHost> before = null, string dataPath = null)
		{
			// The filler is set inside the host's setup callback, so it is in place before Map is
			// first loaded. dataPath lets a new host reopen an earlier host's persistent data.
			var host = new TestHost(() => EngineHost.SceneFiller = name => { if (name == "Map") BuildMap(); }, dataPath);
			// Runs after the host exists but before the load, so callers can seed models that the
			// map reads when it starts.
			before?.Invoke(host);
			Application.LoadLevel("Map");
			host.Step(3);
			return host;
		}

		static Animation Anim(GameSceneId id)
		{
			return GameObject.Find(id + "_anim").GetComponent<Animation>();
		}

		static void Tap(int building)
		{
			// The tap only hits its building while the camera keeps the pose from BuildMap, which
			// is why no test taps after moving the camera.
			FingerGestures.Deliver(new TapGesture { Position = Camera.main.WorldToScreenPoint(BuildingAt(building)) });
		}

		static UIMessageButtonView Button()
		{
			return GameObject.Find("MessageButton").GetComponent<UIMessageButtonView>();
		}

		// Steps until the map turns to play (the message button may update from then on).
		static void UntilPlay(TestHost host)
		{
			// Bounded at 100 steps, so a map that never reaches play fails the assertion instead
			// of looping forever.
			for (int i = 0; i < 100 && !Button().canUpdateMsg; i++)
				host.Step(1);
			Assert.True(Button().canUpdateMsg);
		}

		static void GoAndBack(TestHost host, int building)
		{
			UntilPlay(host);
			// Four extra steps before the tap, matching the tests that tap directly after
			// UntilPlay.
			host.Step(4);
			Tap(building);
			// Twelve steps cover the start clip and the level load; after re-entering Map, another
			// twelve cover the end clip and any popup that follows.
			host.Step(12);
			host.Enter(GameSceneId.Map, 3);
			host.Step(12);
		}

		static TestHost Played(Action<TestHost> before = null)
		{
			// Marks the first message as already shown before the map loads, so the map starts as
			// it does on a later visit; the caller's setup runs after that.
			return Enter(h => { h.Get<GameRecordStateModel>().firstMsgShowed = true; before?.Invoke(h); });
		}

		static string Modal(TestHost host)
		{
			return host.Get<IModalityManager>().ModalName;
		}

		static string[] Events(TestHost host, string name)
		{
			// Turns each matching entry into "kind name" followed by " key=value" for each
			// parameter, e.g. "event Back_to_Map From_Scene=Boutique". An empty name matches every
			// entry.
			return ((PlatformAnalytics)host.Get<TabTale.Analytics.IAnalyticsService>()).Events.Where(e => e.name.Contains(name))
				.Select(e => e.kind + " " + e.name + string.Concat(e.parameters.Keys.Cast<object>().Select(k => " " + k + "=" + e.parameters[k]))).ToArray();
		}

		[Fact]
		public void EnteringDressesOncePlaysTheAnimationOfTheSceneLeftAndRunsTheFirstPlayMessages()
		{
			using var host = Enter();
			var data = host.Get<GameData>();
			var dress = host.Get<GamePlayerDressController>();
			Assert.Equal("coco_super_model_map", host.Looping(SoundLayer.Music));
			var character = dress.mCurCharacterController;
			// On the map the dressed character is kept but deactivated.
			Assert.False(character.gameObject.activeSelf);
			// On first entry the scene left is CoverPage, so its end clip plays.
			Assert.True(Anim(GameSceneId.CoverPage).IsPlaying("end"));
			host.Step(15);
			// After 15 steps the first-play phone message is open and the flag that records it is
			// set.
			Assert.Equal("PhoneMessage_Prefab", Modal(host));
			Assert.True(host.Get<GameRecordStateModel>().firstMsgShowed);
			host.ClosePopup();
			// Closing the first message opens a second one; only the second close leaves no modal.
			Assert.Equal("PhoneMessage_Prefab", Modal(host));
			host.ClosePopup();
			Assert.Equal("", Modal(host));
			Assert.Equal(PhoneMsgType.FirstPlayNextTwo, data.curMsg);

			host.Step(4);
			// After four more steps the 3D tag's text has a scale of 1.5 on x.
			Assert.Equal(new Vector3(1.5f, 1, 1), GameObject.Find("tag_text").transform.localScale);
			Tap(1);
			// Tapping index 1 starts Dress's start clip in the same frame, before any step.
			Assert.True(Anim(GameSceneId.Dress).IsPlaying("start"));
			host.Step(12);
			Assert.Equal("Dressup", Application.loadedLevelName);
			host.Enter(GameSceneId.Map, 3);
			Assert.Equal("Map", Application.loadedLevelName);
			// Back on the map, the end clip of the scene just left (Dress) plays, and the same
			// character controller instance is still in use.
			Assert.True(Anim(GameSceneId.Dress).IsPlaying("end"));
			Assert.Same(character, dress.mCurCharacterController);
			Assert.Equal(new[] { "event Back_to_Map From_Scene=Boutique" }, Events(host, "Back_to_Map"));
			// Durations run in order: the empty scene's start and end, then the map's start.
			Assert.Equal(new[] { "start Empty_Scene_duration_unlocked", "end Empty_Scene_duration_unlocked", "start MAP_duration_unlocked" }, Events(host, "_duration"));
			host.Step(12);
			// The message that was pending on return is now shown, so hasMsg is cleared.
			Assert.Equal("PhoneMessage_Prefab", Modal(host));
			Assert.False(data.hasMsg);
		}

		[Fact]
		public void TapsLoadABuildingsSceneOrOpenTheStore()
		{
			using var host = Played(h => StoreTests.RegisterStore());
			var data = host.Get<GameData>();
			UntilPlay(host);
			// Neither this tap nor the next one, which is made with pointerOverUI set, logs a
			// scene entry.
			Tap(2);
			host.Step(4);
			EventSystem.pointerOverUI = true;
			Tap(2);
			EventSystem.pointerOverUI = false;
			Assert.Empty(Events(host, "Scene_Entry"));

			// Index 4 opens the store modal instead of loading a scene.
			Tap(4);
			Assert.Equal("Store_Prefab", Modal(host));
			StoreTests.Buy(GameObject.Find("Store_Prefab"), GameProductId.Spa);
			// A failed purchase is reported in the host log with the product's bundle identifier.
			Assert.Contains("Store: purchase of " + data.GetProductBundleIdentifier(GameProductId.Spa) + " failed", host.Log);
			Tap(2);
			host.ClosePopup();
			Assert.True(Button().canUpdateMsg);
			host.Step(4);
			Tap(2);
			Assert.True(Anim(GameSceneId.Spa).IsPlaying("start"));
			// Starting a building's animation stops message updates until the map is back in play.
			Assert.False(Button().canUpdateMsg);
			host.Step(12);
			Assert.Equal("Spa", Application.loadedLevelName);
			Assert.Equal(GameSceneId.Spa, data.currentSceneId);
			// The map is recorded as MainMapScene in lastSceneId, while Map is the id that is
			// loaded.
			Assert.Equal(GameSceneId.MainMapScene, data.lastSceneId);
			// The analytics names differ from the enum names: Store and SPA.
			Assert.Equal(new[] { "event Scene_Entry_via_Map Scene=Store", "event Scene_Entry_via_Map Scene=SPA" }, Events(host, "Scene_Entry"));
		}

		[Fact]
		public void DragAndPinchMoveTheCameraWithinBoundsAndItEasesBack()
		{
			using var host = Played();
			UntilPlay(host);
			Transform camera = Camera.main.transform;
			// Camera position rounded to three decimals and joined by spaces, for comparing
			// strings.
			Func<string> at = () => string.Join(" ", new[] { camera.position.x, camera.position.y, camera.position.z }.Select(v => Math.Round(v, 3)));
			Action<ContinuousGesturePhase, float> drag = (phase, d) => FingerGestures.Deliver(new DragGesture { Phase = phase, DeltaMove = new Vector2(d, d) });
			Action<ContinuousGesturePhase, float> pinch = (phase, d) => FingerGestures.Deliver(new PinchGesture { Phase = phase, Delta = d });
			// A drag that starts over UI is ignored as a whole, so the update of 1000 leaves the
			// camera at its starting pose.
			EventSystem.pointerOverUI = true;
			drag(ContinuousGesturePhase.Started, 0);
			EventSystem.pointerOverUI = false;
			drag(ContinuousGesturePhase.Updated, 1000);
			host.Step(30);
			Assert.Equal("0.011 0.552 0.833", at());
			drag(ContinuousGesturePhase.Ended, 0);

			foreach (int sign in new[] { 1, -1 })
			{
				drag(ContinuousGesturePhase.Started, 0);
				drag(ContinuousGesturePhase.Updated, 1000 * sign);
				host.Step(30);
				// While dragging, x is held within ±0.15 and y within 0.4 to 0.7. A positive delta
				// raises x and lowers y.
				Assert.Equal(sign > 0 ? "0.15 0.4 0.833" : "-0.15 0.7 0.683", at());
				drag(ContinuousGesturePhase.Ended, 0);
				host.Step(30);
				// After release the camera eases back to tighter bounds: x within ±0.1 and y
				// within 0.45 to 0.65.
				Assert.Equal(sign > 0 ? "0.1 0.45 0.833" : "-0.1 0.65 0.683", at());
				pinch(ContinuousGesturePhase.Started, 0);
				pinch(ContinuousGesturePhase.Updated, 1000 * sign);
				host.Step(30);
				// A pinch changes only z, which ranges from 0.683 to 0.9. The negative drag keeps
				// the 0.683 left by the positive pinch of the first pass.
				Assert.Equal(sign > 0 ? "0.1 0.45 0.683" : "-0.1 0.65 0.9", at());
				pinch(ContinuousGesturePhase.Ended, 0);
			}
			drag(ContinuousGesturePhase.Started, 0);
			drag(ContinuousGesturePhase.Updated, 50);
			host.Step(1);
			// Starting from -0.1, 0.65, a delta of 50 moves x by +0.15 and y by -0.15 within one
			// step.
			Assert.Equal("0.05 0.5 0.9", at());
		}

		[Theory]
		[InlineData(false, false, PhoneMsgType.Idle)]
		[InlineData(true, false, PhoneMsgType.DailyInviation)]
		[InlineData(true, true, PhoneMsgType.Idle)]
		public void TenIdleSecondsGiveTheIdleMessageOrTheDailyInvitation(bool showLocked, bool invited, PhoneMsgType message)
		{
			using var host = Played(h =>
			{
				// Setting the next daily time locks the show, which the daily invitation needs; an
				// invitation already shown falls back to the idle message.
				if (showLocked)
					h.Get<GameMainController>().SetNextDailyTime();
				h.Get<GameRecordStateModel>().dailyInvitationShowed = invited;
			});
			var data = host.Get<GameData>();
			UntilPlay(host);
			host.Step(95);
			Assert.False(data.hasMsg);
			// The message button stays at zero scale until a message arrives, which happens
			// between 95 and 105 steps after play.
			Assert.Equal(Vector3.zero, Button().transform.localScale);
			host.Step(10);
			Assert.Equal(message, data.curMsg);
			Assert.Equal(Vector3.one, Button().transform.localScale);

			Button().OnPointerClick(new PointerEventData(EventSystem.current));
			Assert.Equal("PhoneMessage_Prefab", Modal(host));
			host.ClosePopup();
			host.Step(12);
			// Opening the invitation sets its flag. Without the lock the flag stays false, and in
			// the already-invited case it was already true.
			Assert.Equal(showLocked, host.Get<GameRecordStateModel>().dailyInvitationShowed);
			// Only the daily invitation takes the player into the show level.
			Assert.Equal(message == PhoneMsgType.DailyInviation ? "Model_T_Stage_02_02" : "Map", Application.loadedLevelName);
		}

		[Fact]
		public void RateUsAfterThreeScenesOrTheSecondShow()
		{
			using var host = Played();
			var data = host.Get<GameData>();
			var record = host.Get<GameRecordStateModel>();
			(int building, bool rateUs)[] trips = { (3, false), (3, true), (1, false), (2, false), (1, true) };
			foreach (var trip in trips)
			{
				GoAndBack(host, trip.building);
				Assert.True(record.firstMainEndRateUsUsed);
				Assert.Equal(trip.rateUs ? "RateUs_Prefab" : "", Modal(host));
				if (trip.rateUs)
				{
					// Showing the prompt empties the list of scenes counted toward it.
					Assert.Empty(data.RateusSceneList);
					host.ClosePopup();
				}
				Assert.True(Button().canUpdateMsg);
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheDailyTimerCountsDownWhileTheShowIsLocked(bool locked)
		{
			using var host = Played(h => { if (locked) h.Get<GameMainController>().SetNextDailyTime(); });
			var main = host.Get<GameMainController>();
			var record = host.Get<GameRecordStateModel>();
			string show = host.Get<GameData>().GetProductBundleIdentifier(GameProductId.FashionShow);
			var text = GameObject.Find("DailyTimer").GetComponent<TextMesh>();
			Transform tag = text.GetComponent<MapDailyTimer>().trans[0];
			Assert.Equal(locked, main.GetSceneIsLocked(GameSceneId.TShow));
			// The flag only affects TShow; Spa stays locked and Dress unlocked either way.
			Assert.True(main.GetSceneIsLocked(GameSceneId.Spa));
			Assert.False(main.GetSceneIsLocked(GameSceneId.Dress));
			Assert.Equal(locked, tag.gameObject.activeSelf);
			if (!locked)
			{
				Assert.Equal("", text.text);
				return;
			}
			// Counts down from six hours in hh:mm:ss.
			Assert.Matches("^05:59:5[0-9]$", text.text);
			record.nextDailyTime = DateTime.Now.AddHours(25).AddSeconds(30);
			host.Step(10);
			// A target 25 hours and 30 seconds away reads 01:00:2x or 01:00:3x, so whole days are
			// not part of the display.
			Assert.Matches("^01:00:[23][0-9]$", text.text);

			// Owning the show product unlocks TShow at once, and the lock tag hides within ten
			// steps.
			host.Get<InventoryStateModel>().SetQuantity(show, 1);
			Assert.False(main.GetSceneIsLocked(GameSceneId.TShow));
			host.Step(10);
			Assert.False(tag.gameObject.activeSelf);
		}

		[Fact]
		public void TheShieldMaskCoversTheDialogCanvas()
		{
			using var host = new TestHost();
			var scene = new GameObject("Scene");
			var canvas = new GameObject("DialogCanvas").transform;
			canvas.SetParent(scene.transform);
			// DialogCanvas and the host root share one parent object; the mask is then added as
			// the canvas's only child.
			host.root.transform.SetParent(scene.transform);
			var main = host.Get<GameMainController>();
			main.ShowShieldMask(true);
			Assert.Equal(1, canvas.childCount);
			// The activity indicator is shown and hidden together with the mask.
			Assert.True(Handheld.activityIndicatorShown);
			main.ShowShieldMask(false);
			Assert.Equal(0, canvas.childCount);
			Assert.False(Handheld.activityIndicatorShown);
		}

		[Theory]
		[InlineData(RuntimePlatform.Android, "ja_JP", SystemLanguage.English, "language_ja")]
		[InlineData(RuntimePlatform.Android, "zh_HK", SystemLanguage.English, "language_zh_hant")]
		[InlineData(RuntimePlatform.Android, "fr_FR", SystemLanguage.Japanese, "language_en")]
		[InlineData(RuntimePlatform.LinuxPlayer, "ja_JP", SystemLanguage.Russian, "language_ru")]
		[InlineData(RuntimePlatform.IPhonePlayer, "en_US", SystemLanguage.Chinese, "language_zh_hans")]
		public void TheLanguageFromThePlatform(RuntimePlatform platform, string android, SystemLanguage system, string language)
		{
			try
			{
				using var host = new TestHost(() =>
				{
					Application.platform = platform;
					CocoCommonAndroid.CurrentLanguage = android;
					Application.systemLanguage = system;
				});
				// On Android the Android locale decides, and fr_FR falls back to English even when
				// the system language is Japanese. On other platforms the system language decides,
				// and Chinese maps to the simplified variant.
				Assert.Equal(language, GameLocalization.language);
			}
			finally
			{
				// Restores the language statics changed in the setup callback, since later hosts
				// read them.
				CocoCommonAndroid.CurrentLanguage = "en_US";
				Application.systemLanguage = SystemLanguage.English;
			}
		}

		[Fact]
		public void RecordsFlurryEventsAndCameraReversal()
		{
			string dataPath;
			using (var host = new TestHost())
			{
				dataPath = Application.persistentDataPath;
				var plugin = host.Get<GamePluginManager>();
				var data = host.Get<GameData>();
				var record = host.Get<GameRecordStateModel>();
				host.Step(599);
				// After 599 steps one session is counted and no whole unit of play time has
				// passed; two more steps bring totalTime to 1.
				Assert.Equal("1 0", record.totalSessionNum + " " + record.totalTime);
				host.Step(2);
				Assert.Equal(1, record.totalTime);

				data.currentSceneId = GameSceneId.Dress;
				plugin.PurchaseRecord();
				plugin.PurchaseRecord();
				plugin.ButtonRvAvailableRecord("Dressup_Dress", 0);
				data.currentSceneId = GameSceneId.MakeUp;
				plugin.ButtonRvClickedRecord("Makeup_Lips", 2);
				plugin.CommonButtonClickRecord("Home", new[] { "a", "b" }, new[] { "1", "2" }, true);
				plugin.CommonButtonClickRecord("Home", new[] { "a" }, new[] { "1" }, false);
				plugin.StartCurSceneDurationFlurry(GameSceneId.Spa, true);
				plugin.ChangeCurSceneDurationFlurry(GameSceneId.Spa);
				plugin.EndCurSceneDurationFlurry(GameSceneId.Spa, false);
				host.Get<DressCodesChangeSignal>().Dispatch();
				// Skip(1) drops the entry logged before these calls. Rewarded-video indexes are
				// logged one higher, and the Dressup prefix becomes the scene name Boutique. A
				// common button logged with true gets the scene name as a prefix, and each
				// parameter becomes its own event. Changing the duration ends the locked timer and
				// starts an unlocked one.
				Assert.Equal(new[]
				{
					"end On_Purchase Session_Number=1", "end On_Purchase Game_Duration=1", "end On_Purchase Scene_Name=Boutique", "end On_Purchase Scene_Name=Boutique",
					"event Rewarded_Videos Video_Available_Impression=Boutique_Dress_1", "event Rewarded_Videos Video_Clicked=Makeup_Lips_3",
					"event Makeup_Home a=1", "event Makeup_Home b=2", "event Home a=1",
					"start SPA_duration_locked", "end SPA_duration_locked", "start SPA_duration_unlocked", "end SPA_duration_unlocked",
					"event DressUp_Code_Required Code=" + data.CurDefaultMasterProperty + " & " + data.CurDefaultDeputyProperty
				}, Events(host, "").Skip(1));

				(string model, RuntimePlatform platform, string scales)[] devices =
				{
					("PC", RuntimePlatform.LinuxPlayer, "1 1 1 1"), ("PC", RuntimePlatform.Android, "-1 1 1 -1"),
					("Nexus 5X", RuntimePlatform.IPhonePlayer, "1 1 -1 -1"), ("Amazon KFAUWI", RuntimePlatform.Android, "1 -1 -1 1")
				};
				foreach (var device in devices)
				{
					SystemInfo.deviceModel = device.model;
					Application.platform = device.platform;
					// The expected signs depend on both the model string and the platform: a PC
					// model on Android flips the front x and back y, unlike on Linux.
					Assert.Equal(device.scales, plugin.FrontCamScaleXReverse + " " + plugin.FrontCamScaleYReverse + " " + plugin.BackCamScaleXReverse + " " + plugin.BackCamScaleYReverse);
				}
				// Restores the device model, which is shared static state.
				SystemInfo.deviceModel = "PC";
			}
			// A second host on the same data path counts a second session, so the record persists
			// between hosts.
			using (var host = new TestHost(null, dataPath))
				Assert.Equal(2, host.Get<GameRecordStateModel>().totalSessionNum);
		}
	}
}
