/*
 * Starts at 1, so the five values run 1 to 5.
 */
namespace TabTale.Zenmenia
{
	public enum TPoesAniValue
	{
		AniValue_TPoes1 = 1,
		AniValue_TPoes2,
		AniValue_TPoes3,
		AniValue_TPoes4,
		AniValue_TPoes5
	}
}
