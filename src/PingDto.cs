/*
 * Message with no fields, so it serializes to empty bytes.
 */
namespace TabTale
{
	public class PingDto : BaseDto
	{
	}
}
