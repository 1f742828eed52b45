/*
 * Roles; used as Animator "Role" values and saved as numbers.
 */
namespace TabTale.Zenmenia
{
	public enum GameCharacterTypes
	{
		None,
		Ada,
		Bella,
		Kelly,
		Regina
	}
}
