/*
 * Contract for an analytics backend: Init, then events logged by name with object-valued
 * parameters, optionally tagged with a kind.
 */
using System.Collections.Generic;

namespace TabTale.Analytics
{
	public interface IAnalyticsProvider
	{
		void Init();
		void LogEvent(string eventName, Dictionary<string, object> eventParams);
		void LogEvent(AnalyticsEventType eventType, string eventName, Dictionary<string, object> eventParams);
	}
}
