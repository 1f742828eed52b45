/*
 * One in-app purchase entry as read from the IAP JSON file; its currency is USD unless the file
 * sets it.
 */
using Testing;

namespace TabTale
{
	public class IAPConfigData : FakeIAP
	{
		public string id;
		public string iapId;
		public decimal price;
		public string currency = "USD";
		public bool consumable;
	}
}
