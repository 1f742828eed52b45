/*
 * When executed, this logs the injected IAP config's id and asks the billing service to buy that
 * config's store product id.
 */
using strange.extensions.command.impl;
using TabTale;

namespace TabTale
{
	public class BuyInAppItemCommand : Command
	{
		[Inject]
		public IBillingService billingService { get; set; }
				
		[Inject]
		public IAPConfigData iapConfigData { get; set; }
		
		public BuyInAppItemCommand ()
		{
		}

		public override void Execute()
		{	
			UnityEngine.Debug.Log ("BuyInAppItemCommand.Execute of " + iapConfigData.id);
			billingService.PurchaseItem (iapConfigData.iapId);
		}


	}
}
