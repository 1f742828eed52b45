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

		public override string ToString()
		{
			return string.Format("[IAPConfigData: id={0}, iapId={1}, price={2} {3}]", id, iapId, price, currency);
		}
	}
}
