/*
 * One catalog item as read from the items file: its costs, a quantity of 1 unless set, an optional
 * iapConfigId linking it to an IAP entry, and its tags. ToString shows the fields that identify
 * it.
 */
using System.Collections.Generic;

namespace TabTale
{
	public class ItemConfigData
	{
		public string id;
		public string name;
		public string category;
		public List<GameElementData> costs = new List<GameElementData>();
		public int quantity = 1;
		public string iapConfigId;
		public List<string> tags = new List<string>();

		public override string ToString()
		{
			return string.Format("[ItemConfigData: id={0}, name={1}, category={2}, iapConfigId={3}]", id, name, category, iapConfigId);
		}
	}
}
