/*
 * Contract for logging analytics events with string-valued parameters, including start and end
 * pairs and a session end; GameContext binds it to PlatformAnalytics.
 */
using System.Collections.Generic;

namespace TabTale.Analytics
{
	public interface IAnalyticsService
	{
		void LogEvent(string eventName, Dictionary<string, string> eventParams);
		void LogStartEvent(string eventName, Dictionary<string, string> eventParams);
		void LogEndEvent(string eventName, Dictionary<string, string> eventParams);
		void LogEndSession();
	}
}
