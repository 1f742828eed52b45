/*
 * Declares one method, HandleBackButtonPress, which answers with a bool.
 */
namespace TabTale.Zenmenia
{
	public interface IBackButtonListener
	{
		bool HandleBackButtonPress();
	}
}
