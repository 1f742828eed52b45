/*
 * Pairs a fixed master property with a pool of deputy properties. randromDeputyProperty returns a
 * random deputy with any index from 0 to Length - 1, because int Random.Range excludes its
 * maximum.
 */
namespace TabTale.Zenmenia
{
	public class DressCode
	{
		readonly string mMasterProperty;
		readonly string[] mDeputyProperties;

		public DressCode(string pMasterProperty, string[] pDeputyProperties)
		{
			mMasterProperty = pMasterProperty;
			mDeputyProperties = pDeputyProperties;
		}

		public string getMasterProperty()
		{
			return mMasterProperty;
		}

		public string randromDeputyProperty()
		{
			return mDeputyProperties[UnityEngine.Random.Range(0, mDeputyProperties.Length)];
		}
	}
}
