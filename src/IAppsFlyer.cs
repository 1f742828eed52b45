/*
 * Contract to report a purchase, with its price and currency both passed as strings.
 */
namespace TabTale
{
	public interface IAppsFlyer
	{
		void ReportPurchase(string price, string currency);
	}
}
