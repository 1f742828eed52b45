/*
 * An empty class with no members, so it holds no state.
 */
namespace TabTale.Zenmenia
{
	public class ModelSyncService
	{
	}
}
