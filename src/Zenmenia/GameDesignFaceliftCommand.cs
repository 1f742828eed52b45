/*
 * Applies a role's facelift. For each part from GameDesignFaceliftInfos, every worn piece whose id
 * contains the MegaMapping string gets that part's weights by index, weight i on blend shape i.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameDesignFaceliftCommand : Command
	{
		[Inject]
		public GameCharacterTypes role { get; set; }

		[Inject]
		public GameCharacterController character { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		// Each part's values are its morph weights (0..100), set on the meshes of the pieces named by MegaMapping.
		public override void Execute()
		{
			Dictionary<string, SkinnedMeshRenderer[]> pieces = character.GetDressupSkinedMeshRendersDic;
			foreach (KeyValuePair<RoleMegaTypes, float[]> part in gameData.GameDesignFaceliftInfos(role))
			{
				string piecePart = gameData.MegaMapping(part.Key);
				foreach (KeyValuePair<string, SkinnedMeshRenderer[]> piece in pieces)
				{
					// A plain substring test, unlike the underscore-delimited match in the skin
					// color command.
					if (!piece.Key.Contains(piecePart))
						continue;
					foreach (SkinnedMeshRenderer mesh in piece.Value)
					{
						for (int i = 0; i < part.Value.Length; i++)
							mesh.SetBlendShapeWeight(i, part.Value[i]);
					}
				}
			}
		}
	}
}
