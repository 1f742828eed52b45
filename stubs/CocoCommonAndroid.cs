// Stand-in for the studio's Android common plugin: reports the device language the host sets.
public static class CocoCommonAndroid
{
	public static string CurrentLanguage = "en_US";

	public static string GetCurrentLanguage() { return CurrentLanguage; }
}
