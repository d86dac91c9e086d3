/*
 * Each click sets the quantity of one fixed item to num, which starts at 2 and grows by 2 per
 * click (2, then 4, then 6).
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

namespace TabTale.Zenmenia
{
    public class GameBuyTestButtonView : GameView
    {
		[Inject]
		public InventoryStateModel inventoryModel{get;set;}

		private int num = 2;
        public void OnClick()
        {
			inventoryModel.SetQuantity("GoldRoger_02",num);
			num += 2;
        }
    }
}
