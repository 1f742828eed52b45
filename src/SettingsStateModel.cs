/*
 * Holds settings: NoAds can only be switched on, and vibration always reads as on, since nothing
 * here changes it.
 */
namespace TabTale
{
	public class SettingsStateModel
	{
		bool vibrationOn = true;

		public bool NoAds { get; private set; }

		public void SetNoAds()
		{
			NoAds = true;
		}

		public bool VibrationOn()
		{
			return vibrationOn;
		}
	}
}
