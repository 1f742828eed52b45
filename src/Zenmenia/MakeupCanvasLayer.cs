/*
 * Five values, numbered from 0 upward in the order declared.
 */
namespace TabTale.Zenmenia
{
	public enum MakeupCanvasLayer
	{
		MainMask,
		Omber,
		ConcealerMask,
		CheekRouge,
		EyeRingLeft
	}
}
