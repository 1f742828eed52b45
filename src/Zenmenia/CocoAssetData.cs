/*
 * Describes an asset by id and category, with the skinned mesh renderers in targetSMRs.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CocoAssetData
	{
		public string id;
		public AssetCategoryType categoryType;
		public SkinnedMeshRenderer[] targetSMRs;
	}
}
