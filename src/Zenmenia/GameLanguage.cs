/*
 * Languages the game lists, six in all, English first.
 */
namespace TabTale.Zenmenia
{
	public enum GameLanguage
	{
		English,
		ChineseSimplified,
		ChineseTraditional,
		Japanese,
		Korean,
		Russia
	}
}
