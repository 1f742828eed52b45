/*
 * Covers category selection by name and the character facelift and animation signals, each on a
 * fresh TestHost. The character test builds mesh prefabs for three parts and dresses a created
 * character in them. It then reads blend-shape weights and animator state to see what each signal
 * changed.
 */
using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

namespace Zenmenia.Tests
{
	public class JoinTests
	{
		[Fact]
		public void Categories_AnEmptyOrUnknownNameSelectsNothing()
		{
			using var host = new TestHost();
			var items = new List<string>();
			host.Get<CreateUICategoryItemsSignal>().AddListener(d => items.Add(d.categoryName));
			host.Get<UICategoryButtonSelectSignal>().AddListener(d => items.Add(d.categoryName));

			// Neither an empty name nor a name with no matching category raises the create or
			// select signal, and lastSceneUICategoryData stays null.
			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("");
			host.Get<UICategoryButtonSelectByNameSignal>().Dispatch("Spa_Nothing");
			Assert.Empty(items);
			Assert.Null(host.Get<GameData>().lastSceneUICategoryData);
		}

		[Fact]
		public void Character_FaceliftAndAnimationOfTheNamedCharacter()
		{
			using var host = new TestHost();
			string[] ids = { "model_basic_001_body_001", "model_basic_001_head_001", "model_makeup_001_eyebrow_001" };
			foreach (string id in ids)
				TestHost.MeshPrefab("ModelPrefabs/" + id);
			GameCharacterController c = host.Get<GamePlayerDressController>().CreateNewCharaterTrans("Stooge_0");
			foreach (string id in ids)
				c.RequestNewClothByDesign(id, false);
			SkinnedMeshRenderer body = c.GetDressupSkinedMeshRendersDic[ids[0]][0], head = c.GetDressupSkinedMeshRendersDic[ids[1]][0], brow = c.GetDressupSkinedMeshRendersDic[ids[2]][0];

			// The Kelly facelift sets head shape 1 and brow shape 1 to 100 and leaves the body at
			// 0. The Ada facelift then sets head shape 1 back to 0.
			host.Get<GameDesignFaceliftSignal>().Dispatch(GameCharacterTypes.Kelly, c);
			Assert.Equal(new[] { 0f, 100f, 0f }, new[] { head.GetBlendShapeWeight(0), head.GetBlendShapeWeight(1), head.GetBlendShapeWeight(2) });
			Assert.Equal(100f, brow.GetBlendShapeWeight(1));
			Assert.Equal(0f, body.GetBlendShapeWeight(1));
			host.Get<GameDesignFaceliftSignal>().Dispatch(GameCharacterTypes.Ada, c);
			Assert.Equal(0f, head.GetBlendShapeWeight(1));

			GameCharacterController other = host.Get<GamePlayerDressController>().CreateNewCharaterTrans("Stooge_1");
			foreach (GameCharacterController each in new[] { c, other })
				each.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("idle", 1).AddState("hi", 1, "AnimEvent", 3);
			// The request names Stooge_0, so only that character switches to "hi" and the other
			// stays in idle.
			host.Get<RequestPlayAnimSignal>().Dispatch("Stooge_0", 3);
			Assert.True(c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("hi"));
			Assert.True(other.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle"));
		}
	}
}
