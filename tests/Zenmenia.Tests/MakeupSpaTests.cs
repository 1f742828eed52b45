/*
 * Drives the makeup and spa scenes end to end. Each host pre-registers meshes and prefabs, and
 * Load fills the scene through EngineHost.SceneFiller before entering it. The tests then dispatch
 * category signals, deliver drag gestures or pointer events, and read the camera position,
 * tooltips, scores and painted canvas pixels. Paint points are chosen in the head's UV space and
 * turned into screen points through the makeup target and the main camera, so the pixel checks
 * work in UV fractions. Scene managers are added to inactive objects and activated only after
 * their fields are set, so their Awake runs with those fields in place.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Zenmenia.Tests
{
	public class MakeupSpaTests
	{
		/// <summary>
		/// A square texture of one colour, used below as brush masks and patterns.
		/// </summary>
		static Texture2D Tex(int size, Color c)
		{
			var t = new Texture2D(size, size);
			t.SetPixels(Enumerable.Repeat(c, size * size).ToArray());
			return t;
		}

		/// <summary>
		/// The filler is set before Enter because it builds the scene's objects as the scene loads.
		/// </summary>
		static void Load(TestHost host, GameSceneId id, System.Action<string> fill)
		{
			EngineHost.SceneFiller = fill;
			host.Enter(id, 10);
		}

		// The head is 0.02 wide, as the character's scale has it; the camera shows 0.04 of height.
		static void MainCamera()
		{
			// The MainCamera tag is what lets Camera.main find this camera.
			var camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			camera.GetComponent<Camera>().orthographicSize = 0.02f;
		}

		static Material Head()
		{
			// The head is scaled to 0.02, and its material is returned so that paint layers can be
			// set or inspected on it.
			GameObject head = TestHost.MeshPrefab("ModelPrefabs/model_basic_001_head_001");
			head.transform.localScale = Vector3.one * 0.02f;
			return head.GetComponent<SkinnedMeshRenderer>().material;
		}

		static Vector2 ScreenOf(GameMakeupController mk, Vector2 uv)
		{
			// UV (0.5, 0.5) maps to the target's local origin, and the face spans -0.5..0.5 in
			// local units. For example, u 0.2 becomes local x -0.3, which is then transformed to
			// world space and projected by the main camera.
			return Camera.main.WorldToScreenPoint(mk.MakeupTargetTrans.TransformPoint(new Vector3(uv.x - 0.5f, uv.y - 0.5f, 0)));
		}

		static float Alpha(Texture2D t, float u, float v)
		{
			// Samples the pixel at a UV fraction. On a 512-pixel canvas, u 0.3 and v 0.5 give
			// pixel (153, 256), the same pixel the controller test checks directly.
			return t.GetPixel((int)(u * t.width), (int)(v * t.height)).a;
		}

		static TestHost MakeupHost()
		{
			// Before the host starts, the head_mesh and head prefabs are registered, along with a
			// doll prefab whose skinned "glasses" child the makeup scene hides and the map shows
			// again.
			var host = new TestHost(() =>
			{
				TestHost.MeshPrefab("ModelPrefabs/head_mesh");
				Head();
				var glasses = new GameObject("glasses");
				glasses.AddComponent<SkinnedMeshRenderer>();
				glasses.transform.SetParent(TestHost.MeshPrefab("doll").transform);
			});
			Load(host, GameSceneId.MakeUp, FillMakeup);
			return host;
		}

		/// <summary>
		/// Both next buttons are created; the scene keeps only one of them, depending on whether
		/// the makeup scene is being visited for the first time.
		/// </summary>
		static void FillMakeup(string name)
		{
			MainCamera();
			new GameObject("Button_Next_Spa");
			new GameObject("Button_Next_TShow");
			var m = new GameObject("MakeupSceneManager");
			m.SetActive(false);
			// The animator controller is set while the object is inactive, so the manager sees it
			// when activation runs its start-up.
			m.AddComponent<GameMakeupSceneManager>().targetAnimController = new RuntimeAnimatorController().AddState("idle", 1);
			m.SetActive(true);
		}

		[Fact]
		public void Makeup_CategoriesMoveCameraShowTipsOnceScoreAndLeave()
		{
			using var host = MakeupHost();
			var data = host.Get<GameData>();
			var tips = new List<string>();
			var anims = new List<int>();
			host.Get<ShowOrHideToolTipSignal>().AddListener((t, s) => tips.Add(t + " " + s));
			host.Get<RequestPlayAnimSignal>().AddListener((n, a) => anims.Add(a));
			// Entering the scene starts its music loop and hides the glasses.
			Assert.Equal("coco_super_model_rooms", host.Looping(SoundLayer.Music));
			Transform character = host.Get<GamePlayerDressController>().mCharacterTrans;
			GameObject glasses = character.Find("glasses").gameObject;
			Assert.False(glasses.activeSelf);
			Assert.True(GameObject.Find("Button_Next_TShow").activeSelf);
			Assert.Null(GameObject.Find("Button_Next_Spa"));
			System.Func<string, Vector3> cameraPos = n => data.SceneUIBigCategoryGroup.First(d => d.categoryName == n).cameraPos;
			// The camera starts at the Makeup_Eyebrow category's camera position.
			Assert.Equal(cameraPos("Makeup_Eyebrow"), Camera.main.transform.localPosition);

			var select = host.Get<UICategoryButtonSelectByNameSignal>();
			// Selecting lipstick shows its tip and requests animation -2.
			select.Dispatch("Makeup_Lipstick");
			Assert.Equal(new[] { "Makeup_Lipstick True" }, tips);
			Assert.Equal(new[] { -2 }, anims);
			// The camera reaches the new category's position only after some frames, hence the
			// steps.
			host.Step(5);
			Assert.Equal(cameraPos("Makeup_Lipstick"), Camera.main.transform.localPosition);
			float yaw = character.localEulerAngles.y;
			// A drag over the UI doesn't rotate the character and leaves the tip showing.
			EventSystem.pointerOverUI = true;
			FingerGestures.Deliver(new DragGesture { Phase = ContinuousGesturePhase.Started });
			FingerGestures.Deliver(new DragGesture { Phase = ContinuousGesturePhase.Updated, DeltaMove = new Vector2(20, 0) });
			Assert.True(data.isTipShow);
			Assert.Equal(yaw, character.localEulerAngles.y);
			EventSystem.pointerOverUI = false;
			// Off the UI, a drag first hides the tip. A 20-pixel horizontal move then turns the
			// character by -10 degrees, wrapped into 0..360.
			FingerGestures.Deliver(new DragGesture { Phase = ContinuousGesturePhase.Ended });
			FingerGestures.Deliver(new DragGesture { Phase = ContinuousGesturePhase.Started });
			FingerGestures.Deliver(new DragGesture { Phase = ContinuousGesturePhase.Updated, DeltaMove = new Vector2(20, 0) });
			Assert.Equal("None False", tips.Last());
			Assert.Equal(Mathf.Repeat(yaw - 10, 360), character.localEulerAngles.y, 3);
			// Reselecting lipstick doesn't show its tip again, while cheek, seen for the first
			// time, does.
			select.Dispatch("Makeup_Lipstick");
			select.Dispatch("Makeup_Cheek");
			Assert.Equal(new[] { "Makeup_Lipstick True", "None False", "Makeup_Cheek True" }, tips);

			var over = host.Get<SpaCategoryOverSignal>();
			over.Dispatch(AssetCategoryType.Makeup_Lipstick);
			over.Dispatch(AssetCategoryType.Makeup_Lipstick);
			// Two dispatches for the same category give 200, and dispatching every category value
			// ends at 1800.
			Assert.Equal(200, data.MakeUpScore);
			foreach (AssetCategoryType t in System.Enum.GetValues(typeof(AssetCategoryType)))
				over.Dispatch(t);
			Assert.Equal(1800, data.MakeUpScore);

			// Going to the map shows the glasses again. Coming back to makeup now keeps the Spa
			// button instead of TShow and starts MakeUpScore from 0.
			Load(host, GameSceneId.Map, name => {});
			Assert.True(glasses.activeSelf);
			Load(host, GameSceneId.MakeUp, FillMakeup);
			Assert.True(GameObject.Find("Button_Next_Spa").activeSelf);
			Assert.Null(GameObject.Find("Button_Next_TShow"));
			Assert.Equal(0, data.MakeUpScore);
		}

		/// <summary>
		/// Builds one makeup step for a canvas layer from a brush, an optional canvas mask, an
		/// optional pattern and a fill mode.
		/// </summary>
		static MakeupStepData Step(int layer, Texture2D brush, Texture2D canvasMask, Texture2D pattern, CocoMakeupPattern.FillMode mode)
		{
			return new MakeupStepData { layerId = layer, brushMask = brush, canvasMask = canvasMask, patternMask = pattern, patternFillMode = mode };
		}

		[Fact]
		public void MakeupController_PaintsWhereTheScreenPointHitsTheFaceAndResets()
		{
			using var host = MakeupHost();
			var mk = host.Get<GameMakeupController>();
			Transform head = host.Get<GamePlayerDressController>().mCharacterTrans.Find("model_basic_001_head_001");
			mk.SetMakeupTarget(head);
			Assert.True(GameObject.Find("head_mesh") == null);
			// Setting the step binds the layer 2 canvas to the head material's _PaintLayer2 slot.
			mk.SetMakeupData(Step(2, Tex(16, Color.white), null, Tex(4, Color.red), CocoMakeupPattern.FillMode.CanvasArea));
			Texture2D canvas = mk.MakeupKit.GetCanvas(2);
			Assert.Same(canvas, head.GetComponent<SkinnedMeshRenderer>().material.GetTexture("_PaintLayer2"));

			// Strokes at u 0.2 and 0.4 also fill 0.3 between them. The point at 1.5 misses the
			// face and breaks the stroke, so the jump to 0.8 paints 0.8 but leaves 0.6 empty. The
			// all-red CanvasArea pattern colours what gets painted.
			mk.ProcessMakeupUpdate(ScreenOf(mk, new Vector2(0.2f, 0.5f)));
			mk.ProcessMakeupUpdate(ScreenOf(mk, new Vector2(0.4f, 0.5f)));
			mk.ProcessMakeupUpdate(ScreenOf(mk, new Vector2(1.5f, 0.5f)));
			mk.ProcessMakeupUpdate(ScreenOf(mk, new Vector2(0.8f, 0.5f)));
			Assert.Equal(Color.red, canvas.GetPixel(153, 256));
			Assert.Equal(1, Alpha(canvas, 0.3f, 0.5f));
			Assert.Equal(0, Alpha(canvas, 0.6f, 0.5f));
			Assert.Equal(1, Alpha(canvas, 0.8f, 0.5f));

			mk.SetMakeupData(Step(3, Tex(16, Color.white), null, null, CocoMakeupPattern.FillMode.BrushArea));
			mk.ProcessMakeupUpdate(ScreenOf(mk, new Vector2(0.5f, 0.5f)));
			Texture2D other = mk.MakeupKit.GetCanvas(3);
			Assert.Equal(1, Alpha(other, 0.5f, 0.5f));
			// Resetting the current step clears only layer 3 and leaves layer 2 painted; ResetAll
			// then clears layer 2 as well.
			mk.ResetCurrentStepType();
			Assert.Equal(0, Alpha(other, 0.5f, 0.5f));
			Assert.Equal(1, Alpha(canvas, 0.3f, 0.5f));
			mk.ResetAll();
			Assert.Equal(0, Alpha(canvas, 0.3f, 0.5f));
		}

		[Fact]
		public void PaintKit_FillModesPaintMaskAndEraseMode()
		{
			using var host = MakeupHost();
			var mk = host.Get<GameMakeupController>();
			mk.SetMakeupTarget(host.Get<GamePlayerDressController>().mCharacterTrans.Find("model_basic_001_head_001"));
			var pattern = new Texture2D(2, 2);
			// Unity fills pixels row by row from the bottom, so red sits bottom-left, green
			// bottom-right, blue top-left and white top-right. The mask is white on the left and
			// clear on the right.
			pattern.SetPixels(new[] { Color.red, Color.green, Color.blue, Color.white });
			var leftHalf = new Texture2D(2, 1);
			leftHalf.SetPixels(new[] { Color.white, Color.clear });
			CocoMakeupPaintKit kit = mk.MakeupKit;

			mk.SetMakeupData(Step(0, Tex(64, Color.white), leftHalf, pattern, CocoMakeupPattern.FillMode.BrushArea));
			// In BrushArea mode, the pattern stretches over the brush footprint centred at 256.
			// Pixel (252, 252) falls in the red quarter and (252, 259) in the blue one, while
			// (259, 252) lies in the masked-out right half.
			kit.Paint(new Vector2(0.5f, 0.5f));
			Texture2D canvas = kit.GetCanvas(0);
			Assert.Equal(Color.red, canvas.GetPixel(252, 252));
			Assert.Equal(Color.blue, canvas.GetPixel(252, 259));
			Assert.Equal(0, canvas.GetPixel(259, 252).a);

			mk.SetMakeupData(Step(1, Tex(64, Color.white), null, pattern, CocoMakeupPattern.FillMode.CanvasArea));
			// In CanvasArea mode, the pattern spans the whole canvas, so (132, 124), in the
			// lower-left quarter, is red.
			kit.Paint(new Vector2(0.25f, 0.25f));
			Assert.Equal(Color.red, kit.GetCanvas(1).GetPixel(132, 124));

			kit.IsEraseMode = true;
			// The previous stroke is ended first, and in erase mode the new paint clears alpha at
			// the same spot.
			kit.PaintEnd();
			kit.Paint(new Vector2(0.25f, 0.25f));
			Assert.Equal(0, kit.GetCanvas(1).GetPixel(132, 124).a);
		}

		static GameSpaPaintItemView Tool(GameObject plate, AssetCategoryType type)
		{
			// Builds one tool view under a plate, with a CanvasGroup and AudioSource on its
			// object, no objects to hide and a small white brush.
			var go = new GameObject("Tool_" + type, typeof(CanvasGroup), typeof(AudioSource));
			go.transform.SetParent(plate.transform);
			var tool = go.AddComponent<GameSpaPaintItemView>();
			tool.targetCategoryType = type;
			tool.hideObjs = new GameObject[0];
			tool.brushMask = Tex(8, Color.white);
			return tool;
		}

		static TestHost SpaHost()
		{
			var host = new TestHost(() =>
			{
				TestHost.MeshPrefab("ModelPrefabs/head_mesh");
				Material material = Head();
				// Both head paint layers start as black 256-pixel textures.
				for (int layer = 0; layer < 2; layer++)
					material.SetTexture("_PaintLayer" + layer, Tex(256, Color.black));
				// Registers a tool plate prefab for Cleanser, Pimple (holding a second PimpleSwab
				// tool) and Pouch, under "UIPrefabs/Spa_Tool_" plus the name.
				foreach (string t in new[] { "Cleanser", "Pimple", "Pouch" })
				{
					var p = new GameObject("Spa_Tool_" + t);
					Tool(p, (AssetCategoryType)System.Enum.Parse(typeof(AssetCategoryType), "Spa_" + t));
					if (t == "Pimple")
						Tool(p, AssetCategoryType.Spa_PimpleSwab);
					Resources.Register("UIPrefabs/Spa_Tool_" + t, p);
				}
			});
			Load(host, GameSceneId.Spa, name =>
			{
				MainCamera();
				new GameObject("Spa_ToolsDragParent").AddComponent<Image>();
				new GameObject("UICamera", typeof(Camera)).tag = "UICamera";
				// The particle camera's tag is spelled as the scene code looks it up.
				new GameObject("ParticleCamera", typeof(Camera)).tag = "Camera_Particel";
				new GameObject("particle_spa_pimple").AddComponent<ParticleSystem>();
				new GameObject("Plate").AddComponent<GameSpaToolsPlateView>();
				var m = new GameObject("SpaSceneManager");
				// The manager's prefabs and controller are set while it is inactive, so they are
				// in place when it activates.
				m.SetActive(false);
				var spa = m.AddComponent<GameSpaSceneManager>();
				spa.targetAnimController = new RuntimeAnimatorController().AddState("idle", 1);
				spa.categoryOverEffectPrefab = new GameObject("effect");
				spa.targetCategoryGridObj = new GameObject("grid");
				m.SetActive(true);
			});
			return host;
		}

		static GameSpaPaintItemView[] Tools()
		{
			// The tool views currently held by the scene's plate.
			return Object.FindObjectOfType<GameSpaToolsPlateView>().GetComponentsInChildren<GameSpaPaintItemView>();
		}

		/// <summary>
		/// Replays a pointer sequence: down and begin-drag at the first UV, a drag through every UV
		/// including the first, then up and end-drag at the last.
		/// </summary>
		static void Drag(TestHost host, GameSpaPaintItemView tool, params Vector2[] uvs)
		{
			var mk = host.Get<GameMakeupController>();
			var e = new PointerEventData(null) { position = ScreenOf(mk, uvs[0]) };
			tool.OnPointerDown(e);
			tool.OnBeginDrag(e);
			foreach (Vector2 uv in uvs)
			{
				e.position = ScreenOf(mk, uv);
				tool.OnDrag(e);
			}
			tool.OnPointerUp(e);
			tool.OnEndDrag(e);
		}

		[Fact]
		public void Spa_SecondCharacterToolsPaintPopPimplesScoreAndNextCategory()
		{
			using var host = SpaHost();
			var data = host.Get<GameData>();
			var mk = host.Get<GameMakeupController>();
			var dress = host.Get<GamePlayerDressController>();
			var selected = new List<string>();
			host.Get<UICategoryButtonSelectSignal>().AddListener(d => selected.Add(d.categoryName));
			// The spa scene dresses Stooge_0 in a towel, targets its head and shows only the
			// cleanser tool at first.
			Assert.Equal("Stooge_0", dress.mCurCharacterController.selfCharacterName);
			Transform stooge = dress.mCurCharacterController.transform;
			Assert.NotNull(stooge.Find("model_towel_001"));
			Transform head = stooge.Find("model_basic_001_head_001");
			Assert.Same(head, mk.MakeupTargetTrans);
			Assert.Equal("head_000", head.GetComponent<SkinnedMeshRenderer>().material.GetTexture("_MainTex").name);
			Assert.Equal(new[] { "Tool_Spa_Cleanser" }, Tools().Select(t => t.name));

			// The stroke starts off the face at u 1.4, then paints foam on the CheekRouge layer
			// from 0.2 to 0.6, so 0.4 is painted and 0.8 isn't. The cleanser category isn't
			// finished by it.
			Drag(host, Tools()[0], new Vector2(1.4f, 0.3f), new Vector2(0.2f, 0.3f), new Vector2(0.6f, 0.3f));
			Texture2D foam = mk.MakeupKit.GetCanvas((int)MakeupCanvasLayer.CheekRouge);
			Assert.Equal(1, Alpha(foam, 0.4f, 0.3f));
			Assert.Equal(0, Alpha(foam, 0.8f, 0.3f));
			Assert.Empty(data.listSpaOverCategory);

			// Selecting Pimple clears the foam within a few frames and loads the popper and swab
			// tools.
			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("Spa_Pimple");
			host.Step(5);
			Assert.Equal(0, Alpha(foam, 0.4f, 0.3f));
			GameSpaPaintItemView[] tools = Tools();
			Assert.Equal(new[] { "Tool_Spa_Pimple", "Tool_Spa_PimpleSwab" }, tools.Select(t => t.name));
			Vector2[] pimples = data.mRandPimplePos;
			// Popping the first pimple clears MainMask at its position, and the off-face start
			// point stays painted. One of the seven pimples is removed.
			Drag(host, tools[0], new Vector2(0.9f, 0.1f), pimples[0]);
			Texture2D mainMask = mk.mMainMakeupKit.GetCanvas((int)MakeupCanvasLayer.MainMask);
			Assert.Equal(0, Alpha(mainMask, pimples[0].x, pimples[0].y));
			Assert.Equal(1, Alpha(mainMask, 0.9f, 0.1f));
			Assert.Equal(6, data.listPimeplePos.Count);
			Drag(host, tools[0], pimples.Skip(1).ToArray());
			// The swab over the first six pimples scores nothing. The seventh finishes both
			// categories for 300 and selects Spa_Nosestrip next.
			Drag(host, tools[1], pimples.Take(6).ToArray());
			Assert.Equal(0, data.SPAScore);
			Drag(host, tools[1], pimples[6]);
			Assert.Equal(300, data.SPAScore);
			Assert.Equal(new[] { AssetCategoryType.Spa_Pimple, AssetCategoryType.Spa_PimpleSwab }, data.listSpaOverCategory.OrderBy(t => t));
			Assert.Equal(new[] { "Spa_Pimple", "Spa_Nosestrip" }, selected);

			Load(host, GameSceneId.Map, name => {});
			Assert.Null(mk.MakeupTargetTrans);
			// Unity's equality reports a destroyed object as null, so this checks that leaving the
			// scene destroyed the character.
			Assert.True(stooge.gameObject == null);
		}

		[Fact]
		public void Spa_HitRadiiOncePerCategoryCapAndNextCategory()
		{
			using var host = SpaHost();
			var data = host.Get<GameData>();
			var mk = host.Get<GameMakeupController>();
			var select = host.Get<UICategoryButtonSelectByNameSignal>();
			var selected = new List<string>();
			host.Get<UICategoryButtonSelectSignal>().AddListener(d => selected.Add(d.categoryName));

			select.Dispatch("Spa_Pimple");
			host.Step(5);
			// Seven tip images stand for the seven pimples; popping a pimple removes the matching
			// image.
			var tips = new GameObject("Tip_Pimples");
			for (int i = 0; i < 7; i++)
				new GameObject("tip" + i, typeof(Image)).transform.SetParent(tips.transform);
			Vector2 pimple = data.mRandPimplePos[0];
			GameSpaPaintItemView popper = Tools()[0];
			// An offset of 0.015 in u misses the pimple, while 0.013 in v still pops it.
			Drag(host, popper, pimple + new Vector2(0.015f, 0));
			Assert.Equal(7, data.listPimeplePos.Count);
			Drag(host, popper, pimple + new Vector2(0, 0.013f));
			Assert.Equal(6, data.listPimeplePos.Count);
			// Popping pimple 3 and revisiting the already popped pimple 0 leaves tips 0 and 3
			// removed and nothing else changed.
			Drag(host, popper, data.mRandPimplePos[3]);
			Drag(host, popper, pimple);
			Assert.Equal(new[] { "tip1", "tip2", "tip4", "tip5", "tip6" }, tips.GetComponentsInChildren<Image>().Select(t => t.name));

			select.Dispatch("Spa_Pouch");
			host.Step(5);
			GameSpaPaintItemView pouch = Tools()[0];
			Vector2[] spots = data.listSpaPaintPos.ToArray();
			// The two offset points still clear the first spot: one spot leaves the list, and the
			// Omber layer is cleared there.
			Drag(host, pouch, spots[0] + new Vector2(0.07f, 0), spots[0] + new Vector2(0, 0.06f));
			Assert.Equal(3, data.listSpaPaintPos.Count);
			Assert.Equal(0, Alpha(mk.mMainMakeupKit.GetCanvas((int)MakeupCanvasLayer.Omber), spots[0].x, spots[0].y));
			// Clearing the remaining spots finishes the pouch for 300 and selects Spa_Concealer
			// next.
			Drag(host, pouch, spots.Skip(1).ToArray());
			Assert.Equal(300, data.SPAScore);
			Assert.Equal("Spa_Concealer", selected.Last());

			var over = host.Get<SpaCategoryOverSignal>();
			over.Dispatch(AssetCategoryType.Spa_Pouch);
			over.Dispatch(AssetCategoryType.Spa_Pimple);
			over.Dispatch(AssetCategoryType.Spa_PimpleSwab);
			// Three more dispatches bring the score to 600, and dispatching every category value
			// ends at 2400.
			Assert.Equal(600, data.SPAScore);
			foreach (AssetCategoryType t in System.Enum.GetValues(typeof(AssetCategoryType)))
				over.Dispatch(t);
			Assert.Equal(2400, data.SPAScore);

			// The plate now holds the concealer tools. Hiding it for Cleanser swaps in the mask
			// tools, and hiding it for Perfume leaves it empty.
			host.Step(5);
			var plate = Object.FindObjectOfType<GameSpaToolsPlateView>().transform;
			Assert.Equal("Spa_Tool_Concealer", plate.GetChildren().Single().name);
			host.Get<ShowOrHideSpaPlateSignal>().Dispatch(false, AssetCategoryType.Spa_Cleanser);
			host.Step(5);
			Assert.Equal("Spa_Tool_Mask", plate.GetChildren().Single().name);
			host.Get<ShowOrHideSpaPlateSignal>().Dispatch(false, AssetCategoryType.Spa_Perfume);
			host.Step(5);
			Assert.Empty(plate.GetChildren());
		}
	}
}
