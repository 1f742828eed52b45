/*
 * Kinds of analytics event, passed with a name to a provider's typed LogEvent overload.
 */
namespace TabTale.Analytics
{
	public enum AnalyticsEventType
	{
		Other,
		MoneyPurchase,
		GainedResources,
		LostResources,
		Progress
	}
}
