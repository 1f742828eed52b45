/*
 * Holds the IAP entries read from a JSON file. Load replaces the whole list, and GetIAP returns
 * the first entry with that id, or null. IncludeFields lets the serializer fill IAPConfigData's
 * public fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace TabTale
{
	public class IAPConfigModel
	{
		public List<IAPConfigData> iaps = new List<IAPConfigData>();

		public void Load(string jsonPath)
		{
			iaps = JsonSerializer.Deserialize<List<IAPConfigData>>(File.ReadAllText(jsonPath), new JsonSerializerOptions { IncludeFields = true });
		}

		public IAPConfigData GetIAP(string id)
		{
			return iaps.Find(iap => iap.id == id);
		}
	}
}
