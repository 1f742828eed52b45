/*
 * Forwards a restore request to the injected billing service, which performs the actual restore of
 * previously bought purchases.
 */
using strange.extensions.command.impl;
using TabTale;

namespace TabTale
{
    public class RequestRestoreCommand : Command
    {
		[Inject]
		public IBillingService billingService { get; set; }

        public RequestRestoreCommand()
        {
        }

        override public void Execute()
        {
	        billingService.RestorePurchases();
        }


    }
}
