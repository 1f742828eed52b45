/*
 * Integration tests that drive the character, role-select and dressing-room code through a
 * TestHost. Art registers stub prefabs for the doll, its shadow and every designed cloth piece.
 * Fill builds stub scene objects whenever a level loads, and LoadAndWait steps the host until the
 * load-finished signal fires. The tests then feed synthetic tap, drag and pinch gestures and step
 * frames. They assert on transforms, worn cloth, signals and log lines. Some tests set static
 * state (EngineHost.SceneFiller, EventSystem.pointerOverUI, Input.mousePosition,
 * UnityEngine.Random.source) that stays set after the test ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Role = TabTale.Zenmenia.GameCharacterTypes;

namespace Zenmenia.Tests
{
	public class CharacterTests
	{
		// The host's art: the doll (spine, shadow controller), its shadow, cloth pieces placed up the body.
		static void Art()
		{
			// The doll stays inactive until its Spine child and shadow controller are attached and
			// it is registered.
			var doll = new GameObject("doll");
			doll.SetActive(false);
			new GameObject("doll Spine").transform.SetParent(doll.transform);
			doll.AddComponent<GamePlayerShadowController>();
			Resources.Register("doll", doll);
			doll.SetActive(true);
			Resources.Register("ModelPrefabs/doll_yinying", new GameObject("shadow"));
			// The index in this array sets the piece's height up the body: shoes 0 gives y 0.01,
			// bottoms 0.03, dress 0.05, tops 0.07 and hair 0.09. An id matching no part gets
			// FindIndex -1, which gives y -0.01.
			string[] parts = { "shoes", "bottoms", "dress", "tops", "hair" };
			var data = new GameData();
			// Role values 1 to 4 cover every playable role; Distinct registers a piece shared by
			// several roles once.
			foreach (string id in Enumerable.Range(1, 4).SelectMany(r => data.GameDesignDressInfos((Role)r)).Distinct())
			{
				var piece = new GameObject(id);
				int part = Array.FindIndex(parts, p => id.Contains("_" + p + "_"));
				piece.transform.localPosition = new Vector3(0, 0.01f + 0.02f * part, 0);
				piece.transform.localScale = Vector3.one * 0.01f;
				var mesh = piece.AddComponent<SkinnedMeshRenderer>();
				mesh.sharedMesh = new Mesh();
				mesh.sharedMaterials = new[] { new Material() };
				// Only hair materials get a _Discolor colour; the controller test relies on hair
				// having no _Color property.
				if (part == 4)
					mesh.sharedMaterials[0].SetColor("_Discolor", Color.white);
				Resources.Register("ModelPrefabs/" + id, piece);
			}
		}

		static Camera Camera(Vector3 pos)
		{
			// Tagged MainCamera so that UnityEngine.Camera.main, which ScreenOf uses, finds it.
			var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
			cam.transform.localPosition = pos;
			return cam.GetComponent<Camera>();
		}

		static void RoleScene()
		{
			var cam = Camera(new Vector3(1000.15f, 0, 0));
			var ui = new GameObject("UIRoot") { tag = "sceneuiroot" };
			// Each button is kept inactive until its view's characterType and selectedMark are
			// set.
			for (var t = Role.Ada; t <= Role.Regina; t++)
			{
				var button = new GameObject(t + "_button");
				button.SetActive(false);
				button.transform.SetParent(ui.transform);
				var view = button.AddComponent<GameHomeCharacterView>();
				view.characterType = t;
				view.selectedMark = new GameObject(t + "_mark");
				button.SetActive(true);
			}
			var go = new GameObject("RoleSceneManager");
			go.SetActive(false);
			var manager = go.AddComponent<GameRoleSceneManager>();
			manager.mainCamera = cam;
			// An idle state plus pose1 to pose4, each keyed by a Role parameter equal to its
			// number; the first test expects role i to stand in pose i.
			var poses = new RuntimeAnimatorController().AddState("idle", 1);
			for (int r = 1; r <= 4; r++)
				poses.AddState("pose" + r, 2, "Role", r);
			manager.runtimeAnimatorController = poses;
			manager.roleSelectedEffect = new GameObject("effect");
			go.SetActive(true);
		}

		static void DressScene(GameSceneId id)
		{
			Camera(Vector3.zero);
			new GameObject("Canvas_SceneBg_Texture");
			var go = new GameObject("DressupSceneManager");
			go.SetActive(false);
			var manager = go.AddComponent<GameDressupSceneManager>();
			manager.mSceneId = id;
			manager.targetAnimatorController = new RuntimeAnimatorController().AddState("idle", 1);
			go.SetActive(true);
		}

		/// <summary>
		/// Home gets the role scene and Map gets nothing. Dressup maps to GameSceneId.Dress. Any
		/// other name must parse as a GameSceneId; for example "Mall" becomes GameSceneId.Mall, and
		/// an unknown name makes Enum.Parse throw.
		/// </summary>
		static void Fill(string name)
		{
			if (name == "Home")
				RoleScene();
			else if (name != "Map")
				DressScene(name == "Dressup" ? GameSceneId.Dress : Enum.Parse<GameSceneId>(name));
		}

		/// <summary>
		/// Steps the host at most 20 times and returns false if the load-finished signal never
		/// fired. The listener is removed afterwards so a later load cannot set a stale flag.
		/// </summary>
		static bool LoadAndWait(TestHost host, GameSceneId scene)
		{
			bool finished = false;
			Action done = () => finished = true;
			host.Get<GameLoadLevelFinishedSignal>().AddListener(done);
			host.Enter(scene, 0);
			for (int i = 0; i < 20 && !finished; i++)
				host.Step(1);
			host.Get<GameLoadLevelFinishedSignal>().RemoveListener(done);
			return finished;
		}

		// A character's collider centre, else the piece's centre.
		static Vector3 ScreenOf(Transform t)
		{
			CapsuleCollider c = t.GetComponent<CapsuleCollider>();
			// A cloth piece has no collider, so its own origin is projected instead.
			return UnityEngine.Camera.main.WorldToScreenPoint(t.TransformPoint(c == null ? Vector3.zero : c.center));
		}

		static void Tap(Vector3 screen)
		{
			FingerGestures.Deliver(new TapGesture { Position = screen });
		}

		static readonly ContinuousGesturePhase[] Phases = { ContinuousGesturePhase.Started, ContinuousGesturePhase.Updated, ContinuousGesturePhase.Ended };

		/// <summary>
		/// Started is sent at from, and Updated and Ended at from + d, all carrying the same
		/// DeltaMove. Drag(40, 0) thus delivers three gestures of (40, 0).
		/// </summary>
		static void Drag(float dx, float dy, Vector2 from = default(Vector2))
		{
			var d = new Vector2(dx, dy);
			foreach (var phase in Phases)
				FingerGestures.Deliver(new DragGesture { Phase = phase, DeltaMove = d, Position = phase == ContinuousGesturePhase.Started ? from : from + d });
		}

		static void Pinch(float delta)
		{
			foreach (var phase in Phases)
				FingerGestures.Deliver(new PinchGesture { Phase = phase, Delta = delta });
		}

		static void Near(Vector3 expected, Vector3 actual)
		{
			// Vectors match when their distance is under 0.001.
			Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
		}

		static string[] Worn(GameCharacterController c)
		{
			// Sorted, so outfit comparisons ignore insertion order.
			return c.GetDressupSkinedMeshRendersDic.Keys.OrderBy(k => k).ToArray();
		}

		static int Count(string log, string line)
		{
			// Counts log lines containing the text, not total occurrences.
			return log.Split('\n').Count(l => l.Contains(line));
		}

		[Fact]
		public void RoleScene_RolesDressedAndPosed_ATapSelectsOnce_DragTurnsBack()
		{
			using var host = new TestHost(Art);
			// Without this filler, loaded levels would have no role or dressing-room objects.
			EngineHost.SceneFiller = Fill;
			var dress = host.Get<GamePlayerDressController>();
			var data = host.Get<GameData>();
			var switched = new List<Role>();
			host.Get<GameRoleUiSwitchButtonSignal>().AddListener(v => switched.Add(v.characterType));
			int designed = 0;
			host.Get<GameDesignCharacterFinishedSignal>().AddListener(() => designed++);

			Assert.True(LoadAndWait(host, GameSceneId.Home));
			Assert.Equal("coco_super_model_rooms", host.Looping(SoundLayer.Music));
			var main = dress.mCharacterController;
			var roles = new[] { "Ada", "Bella", "Kelly", "Regina" }.Select(n => dress.GetCharacterControllerByName(n)).ToArray();
			for (int i = 0; i < 4; i++)
			{
				// Each role wears exactly its designed list and stands in its own pose.
				Assert.Equal(data.GameDesignDressInfos((Role)(i + 1)).OrderBy(k => k), Worn(roles[i]));
				Assert.True(roles[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("pose" + (i + 1)));
			}
			Assert.Same(main, dress.mCurCharacterController);

			// Of three quick taps, the assertions expect only Bella's to take effect. The role
			// switches to Bella once, her mark and effect appear, design finishes once, and the
			// main character copies her outfit.
			Tap(ScreenOf(roles[0].transform));
			Tap(ScreenOf(roles[1].transform));
			Tap(ScreenOf(roles[2].transform));
			host.Step(2);
			Assert.Equal(Role.Bella, data.curRole);
			Assert.Equal(new[] { Role.Bella }, switched);
			Assert.True(GameObject.Find("Bella_mark").activeSelf);
			Assert.Null(GameObject.Find("Ada_mark"));
			Assert.NotNull(roles[1].transform.Find("effect"));
			Assert.Equal(1, designed);
			Assert.Equal(Worn(roles[1]), Worn(main));

			// Points the mouse at Kelly, with z dropped, so the drag lands on her; 40 units of
			// drag turn her to -20 degrees, and after three steps she is back at 0.
			Input.mousePosition = Vector3.Scale(ScreenOf(roles[2].transform), new Vector3(1, 1, 0));
			Drag(40, 0);
			Assert.Equal(-20f, roles[2].transform.localEulerAngles.y, 3);
			host.Step(3);
			Assert.Equal(0f, roles[2].transform.localEulerAngles.y, 3);

			// Leaving for Map destroys the role characters, which compare equal to null under
			// Unity, while the main character stays active with its animator controller enabled.
			Assert.True(LoadAndWait(host, GameSceneId.Map));
			Assert.All(roles, r => Assert.True(r == null));
			Assert.True(main.gameObject.activeInHierarchy && main.GetComponent<GameAnimtorController>().enabled);

			// Second visit: the same missing bundles are asked for a third time.
			Assert.True(LoadAndWait(host, GameSceneId.Home));
			// A tap on the second visit still switches the role, appending Kelly after Bella.
			Tap(ScreenOf(dress.GetCharacterControllerByName("Kelly").transform));
			Assert.Equal(new[] { Role.Bella, Role.Kelly }, switched);
			Assert.Equal(Role.Kelly, data.curRole);
		}

		[Fact]
		public void DressingRooms_TapsOpenCategories_GesturesMoveWithinLimits_LeavingSaves()
		{
			using var host = new TestHost(Art);
			EngineHost.SceneFiller = Fill;
			var dress = host.Get<GamePlayerDressController>();
			var data = host.Get<GameData>();
			var items = new List<string>();
			host.Get<CreateUICategoryItemsSignal>().AddListener(d => items.Add(d.categoryName));
			var main = dress.CreateMainCharacter();
			// The main character is given role Ada before the dressing room opens.
			host.Get<GameRoleSignal>().Dispatch(Role.Ada, main, true);

			Assert.True(LoadAndWait(host, GameSceneId.Dress));
			// After entry only the Dress category is open, the character is scaled to 10, and the
			// camera is at its far position.
			host.Step(12);
			Transform cam = UnityEngine.Camera.main.transform, root = dress.mCharacterRootTrans;
			Assert.Equal(new[] { "Dressup_Dress" }, items);
			Near(Vector3.one * 10, main.transform.localScale);
			Near(new Vector3(-0.18f, 0.56f, 1.25f), cam.localPosition);
			Assert.Equal(351.81f, main.transform.localEulerAngles.y, 2);

			Func<string, Vector3> at = id => ScreenOf(main.transform.Find(id));
			Func<string, Material> material = id => main.transform.Find(id).GetComponent<Renderer>().material;
			Color red = dress.GetTargetColorByColorType(AssetColorType.Color_Red), blue = dress.GetTargetColorByColorType(AssetColorType.Color_Blue);
			// Tapping the hair opens Hair, and the colour sent next goes to the hair's _Discolor.
			Tap(at("dressup_hair_item_016"));
			host.Step(12);
			host.Get<ChangeColorSignal>().Dispatch(red);
			Assert.Equal(red, material("dressup_hair_item_016").GetColor("_Discolor"));
			// After a second hair tap and a tap on empty screen, Hair is still listed once, the
			// camera is zoomed in and the root is lowered by 0.06.
			Tap(at("dressup_hair_item_016"));
			Tap(new Vector3(5, 5));
			Assert.Equal(new[] { "Dressup_Dress", "Dressup_Hair" }, items);
			Near(new Vector3(-0.05f, 0.56f, 0.4f), cam.localPosition);
			Near(new Vector3(0, -0.06f, 0), root.localPosition);
			// Opening Shoes restores the far camera and the root; blue then goes to the shoes'
			// _Color while the hair keeps red.
			Tap(at("dressup_shoes_item_005"));
			host.Step(12);
			Assert.Equal("Dressup_Shoes", items.Last());
			host.Get<ChangeColorSignal>().Dispatch(blue);
			Assert.Equal((blue, red), (material("dressup_shoes_item_005").GetColor("_Color"), material("dressup_hair_item_016").GetColor("_Discolor")));
			Near(new Vector3(-0.18f, 0.56f, 1.25f), cam.localPosition);
			Near(Vector3.zero, root.localPosition);

			// While the pointer is over UI the drag and the tap are ignored, so no category is
			// added.
			EventSystem.pointerOverUI = true;
			Drag(20, 1);
			Tap(at("dressup_hair_item_016"));
			EventSystem.pointerOverUI = false;
			Assert.Equal(3, items.Count);
			float yaw = main.transform.localEulerAngles.y;
			// Here a drag of 20 turns the character by -10 degrees.
			Drag(20, 1);
			Assert.Equal(yaw - 10, main.transform.localEulerAngles.y, 3);
			// At the far zoom a vertical drag leaves the root at the origin. Once zoomed in, +300
			// lifts it to y 0.42 and -600 brings it down to -0.08. Pinching back out restores both
			// camera and root.
			Drag(1, 300, new Vector2(500, 400));
			Near(Vector3.zero, root.position);
			Pinch(20);
			Near(new Vector3(-0.05f, 0.56f, 0.4f), cam.localPosition);
			Drag(1, 300, new Vector2(500, 400));
			Near(new Vector3(0, 0.42f, 0), root.position);
			Drag(1, -600, new Vector2(500, 400));
			Near(new Vector3(0, -0.08f, 0), root.position);
			Pinch(-20);
			Near(new Vector3(-0.18f, 0.56f, 1.25f), cam.localPosition);
			Near(Vector3.zero, root.localPosition);

			// With a fixed seed, dress codes are redrawn until the pair is Streetwear/Denim, at
			// most 1000 times. The score of 1000 asserted below is for that pair.
			UnityEngine.Random.source = new System.Random(3);
			for (int i = 0; i < 1000 && (data.CurDefaultMasterProperty != "Streetwear" || data.CurDefaultDeputyProperty != "Denim"); i++)
				host.Get<RequestDressCodesSignal>().Dispatch();
			Assert.True(LoadAndWait(host, GameSceneId.Map));
			Assert.Equal(1000, data.DressUpScore);
			// Leaving saves the role and the worn cloth ids, and the scale returns to 1.
			var record = host.Get<GameRecordStateModel>().GetCharacterRecordData;
			Assert.Equal(Role.Ada, record.characterType);
			Assert.Equal(Worn(main), record.clothIds.OrderBy(k => k));
			Near(Vector3.one, main.transform.localScale);
			Assert.Contains("Distinct_DressUp_Enter {Count=1}", host.Log);

			// Entering Mall opens Mall_Dress and logs the second distinct entry. Re-entering Dress
			// adds no third line.
			Assert.True(LoadAndWait(host, GameSceneId.Mall));
			host.Step(1);
			Assert.Equal("Mall_Dress", items.Last());
			Assert.Contains("Distinct_DressUp_Enter {Count=2}", host.Log);
			Assert.True(LoadAndWait(host, GameSceneId.Dress));
			Assert.Equal(2, Count(host.Log, "Distinct_DressUp_Enter {"));
		}

		[Fact]
		public void DressController_KeepsTheMainCharacter_ColoursTheCategory_KeepsARegistry()
		{
			using var host = new TestHost(Art);
			var dress = host.Get<GamePlayerDressController>();
			var main = dress.CreateMainCharacter();
			// Repeat calls return the same instance.
			Assert.Same(main, dress.CreateMainCharacter());
			Assert.Equal("MainCharacter", main.selfCharacterName);
			Assert.Equal(5, Worn(main).Count(id => id.EndsWith("_001")));
			// A level load does not destroy or hide the main character.
			Application.LoadLevel("Map");
			host.Step(1);
			Assert.True(main != null && main.gameObject.activeInHierarchy);

			host.Get<GameRoleSignal>().Dispatch(Role.Ada, main, true);
			host.Step(2);
			Material hair = main.transform.Find("dressup_hair_item_016").GetComponent<Renderer>().material;
			Material shoes = main.transform.Find("dressup_shoes_item_005").GetComponent<Renderer>().material;
			var change = host.Get<ChangeColorSignal>();
			// The selected category decides where colour goes: Dressup_Hair sets _Discolor and
			// Mall_Shoes sets _Color.
			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("Dressup_Hair");
			change.Dispatch(dress.GetTargetColorByColorType(AssetColorType.Color_Red));
			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("Mall_Shoes");
			change.Dispatch(dress.GetTargetColorByColorType(AssetColorType.Color_Blue));
			Assert.Equal(new Color(252 / 255f, 18 / 255f, 43 / 255f, 1), hair.GetColor("_Discolor"));
			Assert.False(hair.HasProperty("_Color"));
			Assert.Equal(new Color(0, 30 / 255f, 1, 1), shoes.GetColor("_Color"));

			// Lookup by name creates once and then returns the same controller, with a trigger
			// collider.
			var npc = dress.GetCharacterControllerByName("Npc");
			Assert.Same(npc, dress.GetCharacterControllerByName("Npc"));
			Assert.True(npc.GetComponent<CapsuleCollider>().isTrigger);
			// Creating under an existing name destroys the old controller and registers the new
			// one.
			var npc2 = dress.CreateNewCharaterTrans("Npc");
			Assert.True(npc == null);
			Assert.Same(npc2, dress.GetCharacterControllerByName("Npc"));
			// Show and hide cover the main character as well as the named ones.
			dress.ShowOrHideCharacters(false);
			Assert.False(main.gameObject.activeSelf || npc2.gameObject.activeSelf);
			dress.ShowOrHideCharacters(true);
			Assert.True(main.gameObject.activeSelf && npc2.gameObject.activeSelf);
			dress.RemoveCharacterController("Npc");
			Assert.True(npc2 == null);
			// With no name, the lookup returns the main character.
			Assert.Same(main, dress.GetCharacterControllerByName());
		}

		[Fact]
		public void ClothFromBundles_OneBundlePerUrl_Unloads_AMissingBundleFallsBackEveryTime()
		{
			using var host = new TestHost(Art);
			var dress = host.Get<GamePlayerDressController>();
			const string id = "dressup_hair_item_016";
			// The bundle's piece carries a from_bundle child, so a bundle load can be told apart
			// from a Resources one.
			string url = dress.assetBundlePath + id;
			var bundled = new GameObject(id);
			new GameObject("from_bundle").transform.SetParent(bundled.transform);
			AssetBundle.Register(url, id, bundled);
			var people = new[] { "A", "B", "C" }.Select(n => dress.CreateNewCharaterTrans(n)).ToArray();

			people[0].RequestNewClothByDesign(id, true);
			Assert.False(people[0].IsAllClothReady);
			host.Step(2);
			// A second request for the same url reuses this bundle object.
			AssetBundle bundle = dress.GetAssetBundle(url, 1);
			people[1].RequestNewClothByDesign(id, true);
			host.Step(2);
			Assert.Same(bundle, dress.GetAssetBundle(url, 1));
			Assert.All(people.Take(2), p => Assert.NotNull(p.transform.Find(id + "/from_bundle")));
			// Unload drops the cached bundle and empties it, yet a later request downloads the url
			// again.
			dress.Unload(url, 1);
			Assert.Null(dress.GetAssetBundle(url, 1));
			Assert.Null(bundle.LoadAsset<GameObject>(id));
			people[2].RequestNewClothByDesign(id, true);
			host.Step(2);
			Assert.NotNull(people[2].transform.Find(id + "/from_bundle"));
			// The coroutine unload keeps the bundle until the next step.
			dress.StartCoroutine(dress.UnloadByCoro(url, 1));
			Assert.NotNull(dress.GetAssetBundle(url, 1));
			host.Step(1);
			Assert.Null(dress.GetAssetBundle(url, 1));

			// No shoes bundle exists, so each request falls back to the Resources piece, logging
			// one "not found" line per person, three in all.
			foreach (var p in people)
			{
				p.RequestNewClothByDesign("dressup_shoes_item_005", true);
				host.Step(2);
				Assert.True(p.IsAllClothReady);
				Assert.NotNull(p.GetComponentInChildren<SkinnedMeshRenderer>());
			}
			Assert.Equal(3, Count(host.Log, "WWW download : not found"));
			Assert.True(dress.AllDownloadTaskFinished);
			Assert.Empty(dress.GetListDownloadIds);
			string shoesUrl = dress.assetBundlePath + "dressup_shoes_item_005";
			// The failed download is not remembered: once a shoes bundle is registered, a new
			// request loads it.
			dress.Unload(shoesUrl, 1);
			AssetBundle.Register(shoesUrl, "dressup_shoes_item_005", bundled);
			GameCharacterController late = dress.CreateNewCharaterTrans("D");
			late.RequestNewClothByDesign("dressup_shoes_item_005", true);
			host.Step(2);
			Assert.NotNull(late.transform.Find("dressup_shoes_item_005/from_bundle"));
		}

		[Fact]
		public void Cloth_OnePiecePerCategory_TheRecordIsWornForItsRoleOnly()
		{
			// The path is kept so the second host reads the record saved by the first.
			string dataPath;
			string[] saved;
			using (var host = new TestHost(Art))
			{
				dataPath = Application.persistentDataPath;
				var main = host.Get<GamePlayerDressController>().CreateMainCharacter();
				host.Get<GameRoleSignal>().Dispatch(Role.Ada, main, true);
				host.Step(2);
				// With a dress worn, tops and bottoms stay empty; adding tops then removes the
				// dress.
				main.RequestNewClothByDesign("dressup_dress_item_006", false);
				main.RequestNewClothByDesign("dressup_hair_item_003", false);
				Assert.Null(main.GetDressupStatusRef(AssetCategoryType.Dressup_Tops));
				Assert.Null(main.GetDressupStatusRef(AssetCategoryType.Dressup_Bottoms));
				Assert.Equal("dressup_hair_item_003", main.GetDressupStatusRef(AssetCategoryType.Dressup_Hair).id);
				main.RequestNewClothByDesign("dressup_tops_item_006", false);
				Assert.Null(main.GetDressupStatusRef(AssetCategoryType.Dressup_Dress));
				main.SaveClothRecord();
				saved = Worn(main);
			}
			using (var host = new TestHost(Art, dataPath))
			{
				// The saved outfit is worn again for Ada only; switching to Bella gives her
				// designed list instead.
				var main = host.Get<GamePlayerDressController>().CreateMainCharacter(false);
				host.Get<GameRoleSignal>().Dispatch(Role.Ada, main, true);
				host.Step(2);
				Assert.Equal(saved, Worn(main));
				host.Get<GameRoleSignal>().Dispatch(Role.Bella, main, true);
				host.Step(2);
				Assert.Equal(host.Get<GameData>().GameDesignDressInfos(Role.Bella).OrderBy(k => k), Worn(main));
			}
		}

		[Fact]
		public void Shadow_FollowsTheSpineOnTheFloor()
		{
			using var host = new TestHost(Art);
			var main = host.Get<GamePlayerDressController>().CreateMainCharacter();
			// The parent offset, 10x scale and 90-degree yaw must not affect the result. A spine
			// at (0.01, 0.05, 0.02) puts the shadow at (0.01, 0, 0.02) in local space.
			main.transform.parent.position = new Vector3(2, 1, 3);
			main.transform.localScale = Vector3.one * 10;
			main.transform.localEulerAngles = new Vector3(0, 90, 0);
			Transform spine = main.transform.Find("doll Spine"), shadow = main.transform.Find("shadow");
			foreach (var p in new[] { new Vector3(0.01f, 0.05f, 0.02f), new Vector3(-0.03f, 0.08f, 0) })
			{
				spine.localPosition = p;
				host.Step(1);
				Near(new Vector3(p.x, 0, p.z), shadow.localPosition);
			}
		}
	}
}
