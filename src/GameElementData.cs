/*
 * A keyed, typed integer value; the inventory stores item counts as these, and the currency
 * signals carry them.
 */
namespace TabTale
{
	public class GameElementData
	{
		public string key;
		public string type;
		public int value;

		public GameElementData()
		{
		}

		public GameElementData(string key, string type, int value)
		{
			this.key = key;
			this.type = type;
			this.value = value;
		}
	}
}
