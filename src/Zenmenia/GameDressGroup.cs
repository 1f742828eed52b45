/*
 * Cloth groups; RequestAddClothGroupSignal loads the basic set for any of them.
 */
namespace TabTale.Zenmenia
{
	public enum GameDressGroup
	{
		Basic
	}
}
