/*
 * A popup that can be opened and that reports its name and whether it is still open.
 */
namespace TabTale
{
	public interface IModalHandle
	{
		string Name { get; }
		bool IsOpen { get; }
		void Open();
	}
}
