using System.Collections;
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
	public class CreateUICategoryCommand : Command
	{
		[Inject]
		public GameSceneId sceneId { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public IRoutineRunner routineRunner { get; set; }

		[Inject]
		public UICategoryButtonSelectByNameSignal selectByNameSignal { get; set; }

		// The scene's first category is selected on the next frame, as its category buttons would once started:
		// scene managers listen only after asking for their categories and set their camera in Start.
		public override void Execute()
		{
			CocoUICategoryData first = gameData.SceneUIBigCategoryGroup.Find(data => data.targetSceneId == sceneId);
			if (first != null)
				routineRunner.StartCoroutine(SelectNextFrame(first.categoryName));
		}

		IEnumerator SelectNextFrame(string pCategoryName)
		{
			yield return null;
			selectByNameSignal.Dispatch(pCategoryName);
		}
	}
}
