/*
 * Keeps item counts as GameElementData entries of type "item", keyed by id. SetQuantity changes
 * the entry that GetIndex finds, or appends one when GetIndex gives -1. GetQuantity reads that -1
 * as 0, so HasItem is false for absent items and for counts of zero or less.
 */
using System.Collections.Generic;

namespace TabTale
{
	public class InventoryStateModel
	{
		const string ItemType = "item";

		readonly List<GameElementData> items = new List<GameElementData>();

		public void IncreaseQuantity(string id, int quantity)
		{
			items.Increase(new GameElementData(id, ItemType, quantity));
		}

		public void SetQuantity(string id, int quantity)
		{
			int index = items.GetIndex(id);
			if (index == -1)
			{
				items.Add(new GameElementData(id, ItemType, quantity));
			}
			else
			{
				items[index].value = quantity;
			}
		}

		public int GetQuantity(string id)
		{
			int index = items.GetIndex(id);
			return index == -1 ? 0 : items[index].value;
		}

		public bool HasItem(string id)
		{
			return GetQuantity(id) > 0;
		}
	}
}
