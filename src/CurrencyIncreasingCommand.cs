/*
 * Reports a currency gain to analytics, passing the injected element's key as the resource name
 * and the detail, with "Currency" as the category.
 */
using strange.extensions.command.impl;
using TabTale.Analytics;

namespace TabTale
{
    public class CurrencyIncreasingCommand : Command
    {
        [Inject]
        public GameElementData amount { get; set; }
		
        [Inject]
        public AnalyticsService analytics { get; set; }
		
        public CurrencyIncreasingCommand()
        {
        }

        override public void Execute()
        {
			analytics.GainedResources(amount.key, amount.value, "Currency", amount.key);
        }
    }
}
