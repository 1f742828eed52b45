/*
 * Four values, None = 0 through Finished = 3, in declared order.
 */
namespace TabTale.Zenmenia
{
	public enum TShowSceneStatus
	{
		None,
		Enter,
		Show,
		Finished
	}
}
