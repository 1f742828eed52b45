/*
 * Three index values for the cover choices.
 */
namespace TabTale.Zenmenia
{
	public enum CoverIndex
	{
		Visionplay_ID,
		Ella_ID,
		CocoBook_ID
	}
}
