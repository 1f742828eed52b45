/*
 * An analytics provider that accepts init and event calls and discards them without recording
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TabTale.Analytics
{
    public class NullAnalyticsProvider : IAnalyticsProvider
    {
        public NullAnalyticsProvider() { }

        public void LogEvent(string eventName, Dictionary<string, object> eventParams)
        {
            // The untyped overload forwards the event under AnalyticsEventType.Other.
            LogEvent(AnalyticsEventType.Other, eventName, eventParams);
        }

        public void LogEvent(AnalyticsEventType eventType, string eventName, Dictionary<string, object> eventParams)
        {
        }

        public void Init()
        {                    
        }
    }
}
