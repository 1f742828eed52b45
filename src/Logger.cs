/*
 * Writes tagged debug messages to the Unity log in the form "tag: message".
 */
namespace TabTale
{
	public static class Logger
	{
		public static void LogDebug(string tag, string message)
		{
			UnityEngine.Debug.Log(tag + ": " + message);
		}
	}
}
