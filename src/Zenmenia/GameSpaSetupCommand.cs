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

		// The target is the head piece's mesh (the piece "model_basic_001_head_001" worn under the character).
		public override void Execute()
		{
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
