/*
 * Two values, Normal = 0 and Mini = 1, in declared order.
 */
namespace TabTale.Zenmenia
{
	public enum StoreType
	{
		Normal,
		Mini
	}
}
