using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class JoinTests
	{
		[Fact]
		public void Categories_FirstOfSceneSelectedNextFrame_AndByName()
		{
			using var host = new TestHost();
			var items = new List<string>();
			var selected = new List<string>();
			var plates = new List<string>();
			host.Get<CreateUICategoryItemsSignal>().AddListener(d => items.Add(d.categoryName));
			host.Get<UICategoryButtonSelectSignal>().AddListener(d => selected.Add(d.categoryName));
			host.Get<ShowOrHideSpaPlateSignal>().AddListener((show, type) => plates.Add(show + " " + type));
			var gameData = host.Get<GameData>();

			host.Get<CreateUICategorySignal>().Dispatch(GameSceneId.Spa);
			Assert.Empty(selected);
			host.Step(1);
			Assert.Equal(new[] { "Spa_Cleanser" }, items);
			Assert.Equal(new[] { "Spa_Cleanser" }, selected);
			Assert.Equal(new[] { "True Spa_Cleanser" }, plates);
			Assert.Equal("Spa_Cleanser", gameData.lastSceneUICategoryData.categoryName);

			host.Get<CreateUICategorySignal>().Dispatch(GameSceneId.MakeUp);
			host.Step(1);
			Assert.Equal("Makeup_Eyebrow", selected.Last());
			Assert.Single(plates);

			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("Spa_Pimple");
			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("Haute_Shoes");
			Assert.Equal(new[] { "Spa_Cleanser", "Makeup_Eyebrow", "Spa_Pimple", "Haute_Shoes" }, items);
			Assert.Equal(items, selected);
			Assert.Equal("True Spa_Pimple", plates.Last());
			Assert.Equal("Haute_Shoes", gameData.lastSceneUICategoryData.categoryName);

			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("");
			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("Spa_Nothing");
			Assert.Equal(4, selected.Count);
		}

		[Fact]
		public void DressCodes_ChangeAndSignal()
		{
			using var host = new TestHost();
			var gameData = host.Get<GameData>();
			Assert.NotNull(gameData.CurDefaultMasterProperty);
			int changes = 0;
			var masters = new HashSet<string>();
			host.Get<DressCodesChangeSignal>().AddListener(() =>
			{
				changes++;
				masters.Add(gameData.CurDefaultMasterProperty);
				Assert.False(string.IsNullOrEmpty(gameData.CurDefaultDeputyProperty));
			});
			for (int i = 0; i < 40; i++)
				host.Get<RequestDressCodesSignal>().Dispatch();
			Assert.Equal(40, changes);
			Assert.True(masters.Count > 1);
			Assert.Subset(new HashSet<string> { "BlackTie", "Cocktail", "RedCarpet", "AttheOffice", "Streetwear", "Punk", "Elegant", "Floral", "Romantic", "Vintage" }, masters);
		}

		static void RegisterMeshPrefab(string path)
		{
			var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			prefab.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
			Resources.Register(path, prefab);
		}

		static SkinnedMeshRenderer Piece(GameCharacterController c, string id)
		{
			return c.GetDressupSkinedMeshRendersDic[id][0];
		}

		[Fact]
		public void Character_SkinFaceliftAndSpaSetup()
		{
			using var host = new TestHost();
			string[] ids = { "model_basic_001_body_001", "model_basic_001_head_001", "model_makeup_001_eyebrow_001" };
			foreach (string id in ids)
				RegisterMeshPrefab("ModelPrefabs/" + id);
			RegisterMeshPrefab("ModelPrefabs/head_mesh");
			GameCharacterController c = host.Get<GamePlayerDressController>().CreateNewCharaterTrans("Stooge_0");
			foreach (string id in ids)
				c.RequestNewClothByDesign(id, false);
			Assert.True(c.IsAllClothReady);
			SkinnedMeshRenderer body = Piece(c, ids[0]), head = Piece(c, ids[1]), brow = Piece(c, ids[2]);

			host.Get<GameDesignSkinColorByTextureSignal>().Dispatch(GameCharacterTypes.Bella, c);
			Assert.Equal("body_001", body.material.GetTexture("_MainTex").name);
			Assert.Equal("head_001", head.material.GetTexture("_MainTex").name);
			Assert.Null(brow.material.GetTexture("_MainTex"));
			host.Get<GameDesignSkinColorByTextureSignal>().Dispatch(GameCharacterTypes.Regina, c);
			Assert.Equal("head_003", head.material.GetTexture("_MainTex").name);

			host.Get<GameDesignFaceliftSignal>().Dispatch(GameCharacterTypes.Kelly, c);
			Assert.Equal(new[] { 0f, 100f, 0f }, new[] { head.GetBlendShapeWeight(0), head.GetBlendShapeWeight(1), head.GetBlendShapeWeight(2) });
			Assert.Equal(100f, brow.GetBlendShapeWeight(1));
			Assert.Equal(0f, body.GetBlendShapeWeight(1));
			host.Get<GameDesignFaceliftSignal>().Dispatch(GameCharacterTypes.Ada, c);
			Assert.Equal(0f, head.GetBlendShapeWeight(1));

			GameCharacterController other = host.Get<GamePlayerDressController>().CreateNewCharaterTrans("Stooge_1");
			foreach (GameCharacterController each in new[] { c, other })
				each.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("idle", 1).AddState("hi", 1, "AnimEvent", 3);
			host.Get<RequestPlayAnimSignal>().Dispatch("Stooge_0", 3);
			Assert.True(c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("hi"));
			Assert.True(other.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle"));

			var makeup = host.Get<GameMakeupController>();
			host.Get<GameSpaSetupSignal>().Dispatch(c.transform);
			Assert.Same(head.transform, makeup.MakeupTargetTrans);
			Assert.NotNull(head.GetComponent<MeshCollider>().sharedMesh);
			Texture2D canvas = makeup.mMainMakeupKit.GetCanvas(1);
			Assert.Same(canvas, head.material.GetTexture("_PaintLayer1"));
		}
	}
}
