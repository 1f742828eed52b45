/*
 * None is -1, so the photo values take 0, 1 and 2.
 */
namespace TabTale.Zenmenia
{
	public enum PhotoIndex
	{
		None = -1,
		Photo0_ID,
		Photo1_ID,
		Photo2_ID
	}
}
