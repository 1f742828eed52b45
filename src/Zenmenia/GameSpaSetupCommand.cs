using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameSpaSetupCommand : Command
	{
		[Inject]
		public Transform character { get; set; }

		[Inject]
		public GameMakeupController makeupController { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		// The target is the head piece's mesh (the piece "model_basic_001_head_001" worn under the character).
		// The cleanser and the mask have no points to reach: their list starts empty (the pouch and concealer tools fill it).
		public override void Execute()
		{
			gameData.listSpaPaintPos = new List<Vector2>();
			foreach (Transform piece in character)
			{
				if (!piece.name.Contains("_head_"))
					continue;
				SkinnedMeshRenderer mesh = piece.GetComponentInChildren<SkinnedMeshRenderer>(true);
				Transform target = mesh != null ? mesh.transform : piece;
				makeupController.SetMakeupTarget(target);
				makeupController.mMainMakeupKit.SetTarget(target.gameObject, null);
				return;
			}
		}
	}
}
