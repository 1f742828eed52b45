/*
 * Holds the item catalog read from a JSON file and looks items up by id or by iapConfigId, taking
 * the first match or null. GetIAPConfigData goes from item id to iapConfigId to the injected IAP
 * model's entry, so it works only after injection.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Testing;

namespace TabTale
{
	public class ItemConfigModel
	{
		[Inject]
		public IAPConfigModel iapConfigModel { get; set; }

		public List<ItemConfigData> items = new List<ItemConfigData>();

		public void Load(string jsonPath)
		{
			items = JsonSerializer.Deserialize<List<ItemConfigData>>(File.ReadAllText(jsonPath), new JsonSerializerOptions { IncludeFields = true });
		}

		public ItemConfigData GetItem(string id)
		{
			return items.Find(item => item.id == id);
		}

		public ItemConfigData GetItemByIapConfigId(string iapConfigId)
		{
			return items.Find(item => item.iapConfigId == iapConfigId);
		}

		public string GetIAPConfigID(string itemId)
		{
			ItemConfigData item = GetItem(itemId);
			return item == null ? null : item.iapConfigId;
		}

		public FakeIAP GetIAPConfigData(string itemId)
		{
			// An unknown item passes a null id, which matches the first IAP entry whose id is
			// null, if there is one.
			return iapConfigModel.GetIAP(GetIAPConfigID(itemId));
		}

		public List<string> GetAssetDataTags(string itemId)
		{
			ItemConfigData item = GetItem(itemId);
			// Returns the item's own list, so changes to it alter the catalog entry.
			return item == null ? new List<string>() : item.tags;
		}
	}
}
