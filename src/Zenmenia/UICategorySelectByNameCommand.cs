/*
 * Finds the first category in the scene's big category group whose name matches the injected name,
 * saves it as the last selected one and signals it to build its items; an empty or unmatched name
 * changes nothing.
 */
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
	public class UICategorySelectByNameCommand : Command
	{
		[Inject]
		public string categoryName { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public CreateUICategoryItemsSignal createUICategoryItemsSignal { get; set; }

		[Inject]
		public ShowOrHideSpaPlateSignal showOrHideSpaPlateSignal { get; set; }

		public override void Execute()
		{
			if (string.IsNullOrEmpty(categoryName))
				return;
			CocoUICategoryData data = gameData.SceneUIBigCategoryGroup.Find(item => item.categoryName == categoryName);
			if (data == null)
				return;
			gameData.lastSceneUICategoryData = data;
			createUICategoryItemsSignal.Dispatch(data);
			// A Spa category also shows the plate, passing only its first asset category type.
			if (data.targetSceneId == GameSceneId.Spa)
				showOrHideSpaPlateSignal.Dispatch(true, data.assetCategoryTypes[0]);
		}
	}
}
