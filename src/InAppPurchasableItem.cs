/*
 * A purchasable product identified by id, carried by the billing service's events.
 */
namespace TabTale
{
	public class InAppPurchasableItem
	{
		public string id;
	}
}
