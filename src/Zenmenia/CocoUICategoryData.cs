/*
 * Configures one UI category of a scene: its name, prefabs, asset types, item grid layout, and
 * camera and character positions. CreateUICategoryCommand selects the first entry whose
 * targetSceneId matches.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CocoUICategoryData
	{
		public GameSceneId targetSceneId;
		public string categoryName;
		public string categoryPrefabName;
		public string itemPrefabName;
		public AssetCategoryType[] assetCategoryTypes;
		public Vector2 itemGrideCellVec;
		public Vector2 itemGrideSpace;
		public Vector3 cameraPos;
		public Vector3 characterPos;
		public bool canChangeColor;
	}
}
