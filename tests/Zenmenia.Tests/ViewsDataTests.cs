/*
 * Two tests. The first drives small UI views directly with the Go, Tap, Events, Flurry and
 * PressBack helpers from ShowTests and checks the signals, analytics events, log lines and looping
 * sounds they produce. The second calls GameData with a seeded random source to check stage
 * rotation, product lookups, scores, phone messages and roles.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Zenmenia.Tests.ShowTests;

namespace Zenmenia.Tests
{
	public class ViewsDataTests
	{
		[Fact]
		public void SmallViews_SwitchFlurryBackButtonSoundAndConfig()
		{
			using var host = new TestHost();
			// With Spa as the current scene, event names are prefixed "SPA_".
			host.Get<GameData>().currentSceneId = GameSceneId.Spa;
			var events = Events(host);
			// Drops the events logged during start-up, so the counts below cover only these views.
			events.Clear();
			var ids = new List<GameButtonID>();
			host.Get<GameCommonIdButtonSignal>().AddListener(ids.Add);

			GameObject go = Go("Switch");
			Image image = go.AddComponent<Image>();
			var view = go.AddComponent<GameSwitchCommonIdButtonView>();
			view.selfButtonId = GameButtonID.GoStore;
			view.OnNormalImageSpr = new Sprite { name = "on" };
			view.OffNormalImageSpr = new Sprite { name = "off" };
			view.OnPointerClick(Tap);
			view.handleButtonClick = false;
			// With handleButtonClick off, the second click dispatches no id and plays no sound, so
			// each appears exactly once.
			view.OnPointerClick(Tap);
			Assert.Equal((GameButtonID.GoStore, 1), (ids.Single(), host.Log.Split("AudioSource one shot: 1.01").Length - 1));
			var status = host.Get<ChangeSwitchButtonStatusSignal>();
			status.Dispatch(true, GameButtonID.GoStore);
			// The sprite follows only dispatches for the view's own id; the TShow_Pause dispatch
			// leaves it "on".
			status.Dispatch(false, GameButtonID.TShow_Pause);
			Assert.Equal("on", image.sprite.name);
			status.Dispatch(false, GameButtonID.GoStore);
			Assert.Equal("off", image.sprite.name);

			Flurry(Go("Store"), "Map", "Full").OnPointerClick(Tap);
			Assert.Equal(new[] { "SPA_Store Map", "SPA_Store Full" }, events.Select(e => e.name + " " + e.parameters["From"] + e.parameters["Kind"]));
			// One parameter where two are expected logs an error and adds no event.
			Flurry(Go("Broken"), "Map").OnPointerClick(Tap);
			Assert.Equal(2, events.Count);
			Assert.Contains("Error: Broken Flurry Parameter Count Error !", host.Log);

			GameObject older = Go("Older");
			var pause = older.AddComponent<GameSwitchCommonIdButtonView>();
			pause.selfButtonId = GameButtonID.TShow_Pause;
			older.AddComponent<Button>().onClick.AddPersistentListener(pause, "OnButtonClick");
			older.AddComponent<GameBackButtonHandleView>();
			GameObject newer = Go("Newer");
			Flurry(newer, "Back", "Key");
			newer.AddComponent<Button>();
			var newerView = newer.AddComponent<GameBackButtonHandleView>();
			// The back key goes to the newest handler, so Newer's event is logged and Older's
			// button does not fire.
			PressBack(host);
			Assert.Equal(("Newer", 1), (events.Last().name.Substring(4), ids.Count));
			newerView.handleFlurryEvent = false;
			PressBack(host);
			Assert.Equal((4, 2), (events.Count, ids.Count));
			Object.Destroy(newer);
			// Once Newer is destroyed, the back key falls to Older, whose button dispatches
			// TShow_Pause without an analytics event.
			PressBack(host);
			Assert.Equal((4, GameButtonID.TShow_Pause), (events.Count, ids[2]));

			var sound = Go("Sound").AddComponent<GameSoundView>();
			sound.soundName = "5.06";
			sound.loop = true;
			sound.soundLayer = SoundLayer.Music;
			// One frame after the config click, the sound view's clip is looping on the music
			// layer; stopping that layer clears it.
			Go("Config").AddComponent<GameConfigButtonView>().OnClick();
			host.Step(1);
			Assert.Equal("5.06", host.Looping(SoundLayer.Music));
			host.Get<SoundManager>().StopSoundLayer(SoundLayer.Music);
			Assert.Null(host.Looping(SoundLayer.Music));
		}

		[Fact]
		public void GameData_StageRotationProductsMiniStoreScoresMessagesAndRoles()
		{
			// A fixed seed makes the random stage and role picks the same on every run.
			using var host = new TestHost(() => UnityEngine.Random.source = new System.Random(7));
			var data = host.Get<GameData>();
			var stages = new List<string> { data.GetSceneName(GameSceneId.TShow) };
			// Before the first entry is recorded, the stage is always this one.
			Assert.Equal("Model_T_Stage_02_02", stages[0]);
			host.Get<GameRecordStateModel>().SetFirstEnteredScene(GameSceneId.TShow, false);
			for (int i = 0; i < 12; i++)
				stages.Add(data.GetSceneName(GameSceneId.TShow));
			// Windows of four picks, starting every third pick, never repeat a stage, and four
			// stages appear in all.
			for (int i = 0; i + 4 <= stages.Count; i += 3)
				Assert.Equal(4, stages.Skip(i).Take(4).Distinct().Count());
			Assert.Equal(4, stages.Distinct().Count());
			// Unmapped scenes and products, and products with no price yet, give an empty string.
			Assert.Equal("", data.GetSceneName(GameSceneId.Store));
			Assert.Equal("", data.GetProductBundleIdentifier((GameProductId)99));
			Assert.Equal("", data.GetProductPrice(GameProductId.Spa));
			data.AddProductPrice(GameProductId.Spa, "$0.99");
			// A second price for the same product is ignored; the first one stays.
			data.AddProductPrice(GameProductId.Spa, "$1.99");
			Assert.Equal("$0.99", data.GetProductPrice(GameProductId.Spa));
			Assert.Equal(new[] { GameProductId.HauteCouture, GameProductId.DressupItem, GameProductId.DressupItem, GameProductId.FashionShow, GameProductId.NoAds },
				new[] { GameSceneId.Haute, GameSceneId.Mall, GameSceneId.MakeUp, GameSceneId.TShow, GameSceneId.CoverShoot }.Select(data.SceneMiniStoreMappingProduct));

			var shown = new List<int>();
			host.Get<TShowScoreChangeSignal>().AddListener(shown.Add);
			// The TShow score change is signaled, and the total is the sum of the three scores:
			// 250 + 300 + 200 = 750; resetTShow signals 0 and the total drops to 500.
			data.TShowScore += 250;
			data.SPAScore = 300;
			data.MakeUpScore = 200;
			Assert.Equal(750, data.TotalScore);
			data.resetTShow();
			Assert.Equal((500, "250 0"), (data.TotalScore, string.Join(" ", shown)));

			// 100 after 101 is accepted, but 100 after 200 and 300 after 301 keep the previous
			// value.
			Assert.Equal(new[] { 101, 100, 200, 200, 301, 301 }, new[] { 101, 100, 200, 100, 301, 300 }.Select(m => { data.curMsg = (PhoneMsgType)m; return (int)data.curMsg; }));
			Assert.Equal((PhoneMsgType.FirstPlayNext, false), (data.useCurMsg, data.hasMsg));

			data.curRole = GameCharacterTypes.Bella;
			Assert.Equal("Bella", data.CurRoleName(true));
			// With false, thirty random picks give only Kelly and Regina, never the current role
			// Bella.
			Assert.Equal(new[] { "Kelly", "Regina" }, Enumerable.Range(0, 30).Select(_ => data.CurRoleName(false)).Distinct().OrderBy(s => s));
			// Each Spa category gives the next one's name; a non-Spa category gives an empty
			// string.
			Assert.Equal(new[] { "Spa_Perfume", "Spa_Nosestrip", "" }, new[] { AssetCategoryType.Spa_Concealer, AssetCategoryType.Spa_PimpleSwab, AssetCategoryType.Dressup_Dress }.Select(data.GetNextSpaCategoryName));
		}
	}
}
