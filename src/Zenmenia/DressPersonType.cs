/*
 * Kinds of dressed person; coco is the only member.
 */
namespace TabTale.Zenmenia
{
	public enum DressPersonType
	{
		coco
	}
}
