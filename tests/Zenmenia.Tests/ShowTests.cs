/*
 * Plays the fashion show and the cover shoot scenes through a test host. BuildShow and
 * BuildCoverShoot assemble the objects each manager needs when the scene filler sees the matching
 * level name. Prefab registers templates with Resources outside the scene, and modals and dance
 * buttons are then cloned from them. Taps call views' pointer handlers directly with one shared
 * event, and the back key is injected through Input.keysDown for one step. Host signals are
 * counted into locals so that paragraphs, scores and dress code changes can be checked against
 * each other.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class ShowTests
	{
		/// <summary>
		/// One event object with no event system, reused for every simulated tap.
		/// </summary>
		internal static readonly PointerEventData Tap = new PointerEventData(null);

		internal static GameObject Go(string name, string tag = "Untagged", Transform parent = null)
		{
			var go = new GameObject(name) { tag = tag };
			// Passing false keeps the local pose; a null parent leaves the object at the root.
			go.transform.SetParent(parent, false);
			return go;
		}

		internal static void PressBack(TestHost host)
		{
			// The key is held for exactly one step, so it counts as one press.
			Input.keysDown.Add(KeyCode.Escape);
			host.Step(1);
			Input.keysDown.Clear();
		}

		internal static List<Platform.PlatformAnalytics.Entry> Events(TestHost host)
		{
			return ((Platform.PlatformAnalytics)host.Get<TabTale.Analytics.IAnalyticsService>()).Events;
		}

		internal static GameButtonFlurryView Flurry(GameObject go, params string[] values)
		{
			var view = go.AddComponent<GameButtonFlurryView>();
			// The event is named after the object, the scene id is requested, and the values pair
			// up by position with From and Kind.
			view.eventName = go.name;
			view.needSceneId = true;
			view.parameterNams = new[] { "From", "Kind" };
			view.parameterValues = values;
			return view;
		}

		// Out of the scene, so that its views awake only in its clones.
		static GameObject Prefab(string path, params string[] children)
		{
			var go = new GameObject(path);
			foreach (string child in children)
				Go(child, "Untagged", go.transform);
			Resources.Register(path, go);
			return go;
		}

		static void Modal(string path, params GameButtonID[] ids)
		{
			// Each child is named after its button id, so Find can locate it to attach the view.
			GameObject go = Prefab(path, ids.Select(id => id.ToString()).ToArray());
			foreach (GameButtonID id in ids)
				go.transform.Find(id.ToString()).gameObject.AddComponent<GameSwitchCommonIdButtonView>().selfButtonId = id;
		}

		static void ClickModal(TestHost host, GameButtonID id)
		{
			AppModalView modal = Object.FindObjectOfType<AppModalView>();
			// Single makes the test fail if the open modal has no button with the id, or more than
			// one.
			modal.GetComponentsInChildren<GameSwitchCommonIdButtonView>().Single(b => b.selfButtonId == id).OnPointerClick(Tap);
			modal.Close();
			// Closes the modal explicitly, then steps one frame so the manager sees the close.
			host.Step(1);
		}

		static Animation Anim(string name, params string[] clips)
		{
			var anim = Go(name).AddComponent<Animation>();
			// With no clip names given, DefaultIfEmpty adds a single clip named after the object,
			// so Anim("start") gets a clip "start".
			foreach (string clip in clips.DefaultIfEmpty(name))
				anim.AddClip(new AnimationClip { length = 1 }, clip);
			Go("Camera001", "Untagged", anim.transform);
			Go("Camera001.Target", "Untagged", anim.transform);
			return anim;
		}

		static Transform[] Walk(float z0, float z1)
		{
			// Each path is two points along z; BuildShow chains them so that each path ends where
			// the next begins.
			return new[] { z0, z1 }.Select(z => { Transform t = Go("point").transform; t.localPosition = new Vector3(0, 0, z); return t; }).ToArray();
		}

		static GameTShowSceneManager BuildShow()
		{
			Go("Main Camera", "MainCamera").AddComponent<Camera>();
			// Builds nine objects, each named and tagged with the same string: a Pos and a Fous
			// for the plain, Walk, Error and Win cameras, plus DanceButtonPos.
			foreach (string tag in new[] { "", "Walk", "Error", "Win" }.SelectMany(k => new[] { "TShowCamera" + k + "Pos", "TShowCamera" + k + "Fous" }).Append("DanceButtonPos"))
				Go(tag, tag);
			var go = Go("TShowSceneManager");
			go.SetActive(false);
			var m = go.AddComponent<GameTShowSceneManager>();
			// The model starts at z -0.06, the first point of the enter path, and walks to 0
			// before the first paragraph.
			m.mCharacterEnterPaths = Walk(-0.06f, 0);
			m.mCharacterParagraph1Paths = Walk(0, 0.36f);
			m.mCharacterParagraph2Paths = Walk(0.36f, 0.72f);
			m.mCharacterParagraph3Paths = Walk(0.72f, 1.08f);
			m.mCharacterParagraph4Paths = Walk(1.08f, 1.44f);
			// The states listed here are the ones the test later finds in statesEntered: stand,
			// the two fall states, error, win, five Tpose states and walk.
			var table = new RuntimeAnimatorController().AddState("stand", 1).AddState("fall", 1, "Fall", 1).AddState("fall_ce", 1, "Fall", 2)
				.AddState("error", 1, "error", 1).AddState("win", 1, "win", 1);
			for (int i = 1; i <= 5; i++)
				table.AddState("Tpose_0" + i, 2, "TPose", i);
			m.mCharacterAnimatorController = table.AddState("walk", 1, "walk", 1);
			m.mPauseBtn = Go("Pause");
			var pause = m.mPauseBtn.AddComponent<GameSwitchCommonIdButtonView>();
			pause.selfButtonId = GameButtonID.TShow_Pause;
			// The pause button forwards its click to the id view's OnButtonClick, so pressing it
			// behaves like the pause id.
			m.mPauseBtn.AddComponent<Button>().onClick.AddPersistentListener(pause, "OnButtonClick");
			Flurry(m.mPauseBtn, "Show", "Back");
			m.mHomeBtn = Go("Home");
			var home = m.mHomeBtn.AddComponent<GameLoadLevelModelView>();
			home.bulidSceneId = GameSceneId.Map;
			m.mHomeBtn.AddComponent<Button>().onClick.AddPersistentListener(home, "LoadLevel");
			m.mCameraStarAni = Anim("start");
			m.mCameraPosAni = Enumerable.Range(0, 4).Select(i => Anim("pose" + i)).ToArray();
			foreach (Animation pose in m.mCameraPosAni)
				pose.clip.length = 3;
			m.mCameraWinAni = Anim("win");
			m.mCameraWalkAni = Anim("walk", "walk001", "walk002", "walk003", "walk004");
			m.mCameraErrorAni = Anim("error");
			m.mDanceButtonPrefab = Prefab("TShow/DanceButton");
			m.mDanceButtonPrefab.AddComponent<DanceSceneButton>().score = 250;
			m.mDanceDobbleButtonPrefab = Prefab("TShow/DanceDoubleButton", "first", "second");
			var two = m.mDanceDobbleButtonPrefab.AddComponent<DanceSceneDoubleButton>();
			two.firstButton = two.transform.Find("first").gameObject;
			two.secondButton = two.transform.Find("second").gameObject;
			two.score = 250;
			m.mDanceCameraButtonPrefab = Prefab("TShow/DanceCameraButton");
			m.mDanceCameraButtonPrefab.AddComponent<DanceSceneCameraButton>();
			m.mFinishObj = Go("Finish");
			// The finish object starts hidden; its activation ends the play loop in the test.
			m.mFinishObj.SetActive(false);
			m.mCameraEffect = Go("CameraEffect");
			m.mCameraEffect.AddComponent<ParticleSystem>();
			m.mFireworksObj = Go("Fireworks");
			m.ScoreObj = Go("Score");
			Modal("UIPrefabs/TShow_Turital_Prefab", GameButtonID.TShow_Turital_OK);
			Modal("UIPrefabs/TShow_Pause_Prefab", GameButtonID.TShow_Pause_Continue, GameButtonID.TShow_Pause_Map);
			go.SetActive(true);
			return m;
		}

		[Fact]
		public void FashionShow_WalkParagraphsTPoseOrErrorWinPauseLeaveAndALockedVisit()
		{
			// A seeded random source makes the dance button layout repeatable.
			using var host = new TestHost(() => UnityEngine.Random.source = new System.Random(5));
			GameTShowSceneManager show = null;
			EngineHost.SceneFiller = name => { if (name.StartsWith("Model_T_Stage")) show = BuildShow(); };
			var data = host.Get<GameData>();
			var main = host.Get<GameMainController>();
			var modals = host.Get<IModalityManager>();
			var events = Events(host);
			int paragraph = 0, codes = 0, paused = 0;
			var scores = new List<(int paragraph, int score)>();
			// paragraph counts score resets, and each sent score is stored with the paragraph it
			// came in.
			host.Get<ScoreValueResetSignal>().AddListener(() => paragraph++);
			host.Get<TShowSendScoreSignal>().AddListener(s => scores.Add((paragraph, s)));
			host.Get<DressCodesChangeSignal>().AddListener(() => codes++);

			host.Enter(GameSceneId.TShow, 1);
			Transform model = host.Get<GamePlayerDressController>().mCharacterTrans;
			Vector3 start = new Vector3(0, 0, -0.06f);
			Assert.Equal(("Model_T_Stage_02_02", "coco_super_model_show", start), (Application.loadedLevelName, host.Looping(SoundLayer.Music), model.localPosition));
			host.Step(12);
			// The daily-finish flag is true during the walk in and cleared by the time the
			// tutorial opens.
			Assert.Equal((Vector3.zero, true), (model.localPosition, main.isDailyFinish));
			host.Step(5);
			Assert.Equal((false, "TShow_Turital_Prefab", 0), (main.isDailyFinish, modals.ModalName, paragraph));
			ClickModal(host, GameButtonID.TShow_Turital_OK);
			host.Step(6);
			Assert.Equal(1, paragraph);

			GameObject buttons = GameObject.FindWithTag("DanceButtonPos");
			var tapped = new HashSet<DanceSceneDoubleButton>();
			for (int f = 0; f < 600 && !show.mFinishObj.activeSelf; f++)
			{
				host.Step(1);
				// In odd paragraphs each single button is tapped twice. In even paragraphs each
				// double button is tapped once, because HashSet.Add admits it only the first time.
				// Under this pattern odd paragraphs score and even ones end in errors.
				if (paragraph % 2 == 1)
					foreach (DanceSceneButton b in buttons.GetComponentsInChildren<DanceSceneButton>())
					{
						b.OnPointerClick(Tap);
						b.OnPointerClick(Tap);
					}
				else
					foreach (DanceSceneDoubleButton b in buttons.GetComponentsInChildren<DanceSceneDoubleButton>().Where(tapped.Add))
						b.OnPointerClick(Tap);
				// The post-increment makes the pause block run only once, at the first score.
				if (scores.Count > 0 && paused++ == 0)
				{
					PressBack(host);
					Vector3 at = model.localPosition;
					host.Step(10);
					// While paused, time stops, the pause modal is open and the model stays where
					// it was.
					Assert.Equal((0f, "TShow_Pause_Prefab", at), (Time.timeScale, modals.ModalName, model.localPosition));
					ClickModal(host, GameButtonID.TShow_Pause_Continue);
					Assert.Equal(1, Time.timeScale);
					// An application pause message after resuming pauses time again, and the map
					// button then restores it.
					EngineHost.SendMessageToAll("OnApplicationPause", false);
					Assert.Equal(0, Time.timeScale);
					ClickModal(host, GameButtonID.TShow_Pause_Map);
					Assert.Equal(1, Time.timeScale);
				}
			}

			List<string> states = model.GetComponent<Animator>().statesEntered;
			// Four paragraphs: two with a T-pose, two ending in error, and win as the last state
			// other than stand.
			Assert.Equal((true, 4, 2, 2, "win"), (show.mFinishObj.activeSelf, paragraph, states.Count(s => s.StartsWith("Tpose")), states.Count(s => s == "error"), states.Last(s => s != "stand")));
			Assert.Contains(states, s => s.StartsWith("fall"));
			Assert.True(show.mCameraEffect.GetComponent<ParticleSystem>().isPlaying);
			Assert.True(GameObject.Find("Temp_CameraParent") == null && Camera.main.transform.parent == null);
			// Only odd paragraphs have positive scores, and their sum is the stored show score.
			Assert.All(scores, x => Assert.Equal(x.paragraph % 2 == 1, x.score > 0));
			Assert.Equal(scores.Sum(x => x.score), data.TShowScore);
			CocoDanceOneButtonClickData one = null;
			CocoDanceTwoButtonClickData two = null;
			for (int i = 0; i < 40; i++)
			{
				// Each call returns a new data object, checked across 40 calls.
				Assert.NotSame(one, one = data.getDanceOneButtonData());
				Assert.NotSame(two, two = data.getDanceTwoButtonData());
			}
			Assert.Contains(events, e => e.name == "Fashion_Show_Pause");
			PressBack(host);
			host.Step(2);
			// Leaving the finished show loads the map, clears the score and dispatches one dress
			// code change.
			Assert.Equal(("Map", 0, 1), (Application.loadedLevelName, data.TShowScore, codes));

			host.Enter(GameSceneId.TShow, 1);
			// A second visit is timed as locked.
			Assert.Equal("start Fashion_Show_duration_locked", events.Select(e => e.kind + " " + e.name).Last());
			host.Step(2);
			host.Get<StorePopupCloseSignal>().Dispatch();
			host.Step(20);
			host.Get<InventoryStateModel>().SetQuantity(data.GetProductBundleIdentifier(GameProductId.FashionShow), 1);
			host.Step(20);
			// The model waits at the start of its path after the first store close, even after the
			// product is bought.
			Assert.Equal(start, model.localPosition);
			// The purchase ends the locked timer; one more entry follows it.
			Assert.Equal("end Fashion_Show_duration_locked", events[events.Count - 2].kind + " " + events[events.Count - 2].name);
			host.Get<StorePopupCloseSignal>().Dispatch();
			host.Step(18);
			// After the store closes again the show starts without the tutorial, and the paragraph
			// count goes from 4 to 5.
			Assert.Equal((5, ""), (paragraph, modals.ModalName));
		}

		static GameCameraPhotoButtonView BuildCoverShoot()
		{
			GameObject camera = Go("Main Camera", "MainCamera");
			camera.AddComponent<Camera>();
			// The camera's three-long sway clip plays between shots; a shot stops it.
			camera.AddComponent<Animation>().AddClip(new AnimationClip { length = 3 }, "sway");
			camera.AddComponent<CoverShootCameraAni>();
			var go = Go("CoverShootSceneManager");
			go.SetActive(false);
			var table = new RuntimeAnimatorController().AddState("stand", 1);
			for (int i = 1; i <= 4; i++)
				table.AddState("Tpose_0" + i, 2, "TPose", i);
			go.AddComponent<GameCoverShootSceneManager>().mCharacterAnimatorController = table;
			go.SetActive(true);
			var button = Go("CameraButton").AddComponent<GameCameraPhotoButtonView>();
			button.mPhotoBG = Go("PhotoBG");
			Go("Frame", "Untagged", button.mPhotoBG.transform).AddComponent<Image>();
			button.mPhotoBG.SetActive(false);
			// Three cover sprites named cover1 to cover3, picked by cover index plus one.
			button.mCoverSprs = Enumerable.Range(1, 3).Select(i => new Sprite { name = "cover" + i }).ToArray();
			button.targetPrefabStr = "UIPrefabs/CoverShoot_Share_Prefab";
			return button;
		}

		[Fact]
		public void CoverShoot_ThreeShotsSavedAsPngCoverPhotos()
		{
			// The screenshot cache lives under the persistent data path, which each shot path must
			// start with.
			using var host = new TestHost(() => Application.temporaryCachePath = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "cache")).FullName);
			GameCameraPhotoButtonView button = null;
			GameObject covers = Prefab("UIPrefabs/CoverShoot_SelectCover_Prefab", "Visionplay_ID", "Ella_ID", "CocoBook_ID");
			foreach (Transform cover in covers.transform)
				cover.gameObject.AddComponent<GameSelectCoverButtonView>().coverIndex = System.Enum.Parse<CoverIndex>(cover.name);
			EngineHost.SceneFiller = name => { if (name == "CoverShoot") button = BuildCoverShoot(); };
			var data = host.Get<GameData>();
			var modals = host.Get<IModalityManager>();
			var resets = new List<int>();
			host.Get<CameraResetSignal>().AddListener(resets.Add);

			foreach (var (width, height) in new[] { (1024, 768), (400, 300) })
			{
				// Two screen sizes change the saved photo size; each pass enters the scene again.
				Screen.width = width;
				Screen.height = height;
				host.Enter(GameSceneId.CoverShoot, 1);
				Animator model = host.Get<GamePlayerDressController>().mCharacterTrans.GetComponent<Animator>();
				Animation sway = Camera.main.GetComponent<Animation>();
				host.Step(1);
				Assert.Equal(("CoverShoot_SelectCover_Prefab", "Tpose"), (modals.ModalName, model.statesEntered.Last().Substring(0, 5)));
				host.Step(45);
				Assert.True(model.statesEntered.Count(s => s.StartsWith("Tpose")) >= 2);
				// The first pass is also the first visit, so choosing a cover opens the tutorial;
				// on the second pass nothing opens.
				var choice = width == 1024 ? CoverIndex.Ella_ID : CoverIndex.CocoBook_ID;
				Object.FindObjectOfType<AppModalView>().transform.Find(choice.ToString()).GetComponent<GameSelectCoverButtonView>().OnPointerClick(Tap);
				Assert.Equal((choice, width == 1024 ? "CoverShoot_Tutorial_Prefab" : ""), (data.CurSelectCoverIndex, modals.ModalName));
				if (width == 1024)
					host.ClosePopup();

				button.OnPointerDown(Tap);
				// The button scales to 1.1 while pressed and returns to 1 on release.
				Assert.Equal(Vector3.one * 1.1f, button.transform.localScale);
				button.OnPointerUp(Tap);
				Assert.Equal(Vector3.one, button.transform.localScale);
				resets.Clear();
				for (int shot = 0; shot < 3; shot++)
				{
					string path = host.Get<GamePluginManager>().ScreenshotPath("ZenmeNia_SuperModel_CoverShoot_" + shot);
					Assert.True(sway.isPlaying);
					button.OnPointerClick(Tap);
					// A second click right after the first must not take an extra photo.
					button.OnPointerClick(Tap);
					Assert.False(sway.isPlaying);
					host.Step(2);
					byte[] png = File.ReadAllBytes(path);
					Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }, png.Take(16));
					// Width and height are read big-endian from bytes 18–19 and 22–23 of the file.
					int w = (png[18] << 8) | png[19], h = (png[22] << 8) | png[23];
					// The width scales with the height: 768 high gives 562, and 300 high gives 562
					// * 300 / 768 = 219 by integer division.
					Assert.Equal((562 * height / 768, height), (w, h));
					Assert.Equal(((PhotoIndex)shot, path, w), (data.CurSelectPhotoIndex, data.getCurPhotoPath(), data.getCurPhotoSprite().texture.width));
					Assert.Equal("cover" + ((int)choice + 1), button.mPhotoBG.GetComponentInChildren<Image>(true).sprite.name);
					Assert.StartsWith(Application.temporaryCachePath + Path.DirectorySeparatorChar, path);
					host.Step(12);
				}
				// The camera is reset only after the first and second shots.
				Assert.Equal(new[] { 1, 2 }, resets);
				Assert.False(button.gameObject.activeSelf);
				Assert.Equal("CoverShoot_Share_Prefab", modals.ModalName);
				Assert.False(host.Get<GameRecordStateModel>().firstEnterScene(GameSceneId.CoverShoot));
				host.Enter(GameSceneId.Map, 1);
				host.Step(1);
				// Going back to the map drops the saved photo sprites.
				Assert.Null(data.getPhotoSprite(PhotoIndex.Photo1_ID));
			}
		}
	}
}
