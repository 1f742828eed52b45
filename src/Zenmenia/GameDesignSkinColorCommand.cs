/*
 * Puts a role's skin textures on the worn pieces. GameDesignSkinColorByTexture gives a Resources
 * path for each part, and each texture is set as _MainTex on every renderer of the pieces that
 * name that part.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameDesignSkinColorCommand : Command
	{
		[Inject]
		public GameCharacterTypes role { get; set; }

		[Inject]
		public GameCharacterController character { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		// Body and Head textures go on the pieces whose id names that part ("model_basic_001_body_001").
		public override void Execute()
		{
			Dictionary<RoleMegaTypes, string> skins = gameData.GameDesignSkinColorByTexture(role);
			// A role with no skin data changes nothing.
			if (skins == null)
				return;
			Dictionary<string, SkinnedMeshRenderer[]> pieces = character.GetDressupSkinedMeshRendersDic;
			foreach (KeyValuePair<RoleMegaTypes, string> skin in skins)
			{
				Texture texture = Resources.Load(skin.Value, typeof(Texture)) as Texture;
				string piecePart = "_" + skin.Key.ToString().ToLower() + "_";
				foreach (KeyValuePair<string, SkinnedMeshRenderer[]> piece in pieces)
				{
					if (!piece.Key.Contains(piecePart))
						continue;
					foreach (SkinnedMeshRenderer mesh in piece.Value)
						mesh.material.SetTexture("_MainTex", texture);
				}
			}
		}
	}
}
