/*
 * Grants the item's configured quantity to the inventory only when its cost list is empty. An item
 * with any cost leaves the inventory unchanged here.
 */
using strange.extensions.command.impl;

namespace TabTale
{
	public class PurchaseIAPItemCommand : Command
	{
        [Inject]
        public ItemConfigData itemConfigData { get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		public PurchaseIAPItemCommand()
		{
		}

        override public void Execute()
        {
            if (itemConfigData.costs.Count == 0) { 
                inventoryStateModel.IncreaseQuantity (itemConfigData.id, itemConfigData.quantity);
            }
		}
	}
}
