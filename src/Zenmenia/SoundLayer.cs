/*
 * Two values; SoundManager makes one AudioSource for each of them.
 */
namespace TabTale.Zenmenia
{
	public enum SoundLayer
	{
		Main,
		Music
	}
}
