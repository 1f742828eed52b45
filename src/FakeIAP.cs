/*
 * Holds a no-ads flag that IAPConfigData inherits; ItemConfigModel.GetIAPConfigData returns its
 * entries typed as this class.
 */
namespace Testing
{
	public class FakeIAP
	{
		public bool noAdsIap;
	}
}
