/*
 * The outcomes of billing setup, reported through IBillingService.OnBillerReadyEvent.
 */
namespace TabTale
{
	public enum BillerInitState
	{
		Success,
		Success_With_Errors,
		Failed
	}
}
