/*
 * An empty model class, which GameContext binds as a singleton.
 */
namespace TabTale
{
	public class CurrencyStateModel
	{
	}
}
