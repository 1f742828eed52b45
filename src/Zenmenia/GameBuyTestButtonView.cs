/*
 * Each click sets, rather than adds to, the quantity of the fixed item id, giving 2, then 4, then
 * 6, and so on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class GameBuyTestButtonView : GameView
    {
        [Inject]
        public InventoryStateModel inventoryModel { get; set; }

        int num = 2;
        
        public void OnClick()
        {
            inventoryModel.SetQuantity("GoldRoger_02", num);
            num += 2;
        }
    }
}
