// Stand-in for the analytics SDK (Flurry-like service and analytics provider): prints and keeps every event.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TabTale.Analytics;
using UnityEngine;

namespace Platform
{
	public class PlatformAnalytics : IAnalyticsService, IAnalyticsProvider
	{
		public class Entry
		{
			public string kind;
			public AnalyticsEventType type;
			public string name;
			public IDictionary parameters;
		}

		public readonly List<Entry> Events = new List<Entry>();
		public bool Initialised { get; private set; }

		public void Init()
		{
			Initialised = true;
		}

		public void LogEvent(string eventName, Dictionary<string, object> eventParams)
		{
			Keep("event", AnalyticsEventType.Other, eventName, eventParams);
		}

		public void LogEvent(AnalyticsEventType eventType, string eventName, Dictionary<string, object> eventParams)
		{
			Keep("event", eventType, eventName, eventParams);
		}

		public void LogEvent(string eventName, Dictionary<string, string> eventParams)
		{
			Keep("event", AnalyticsEventType.Other, eventName, eventParams);
		}

		public void LogStartEvent(string eventName, Dictionary<string, string> eventParams)
		{
			Keep("start", AnalyticsEventType.Other, eventName, eventParams);
		}

		public void LogEndEvent(string eventName, Dictionary<string, string> eventParams)
		{
			Keep("end", AnalyticsEventType.Other, eventName, eventParams);
		}

		public void LogEndSession()
		{
			Keep("session end", AnalyticsEventType.Other, string.Empty, new Dictionary<string, string>());
		}

		/// <summary>
		/// Nothing is sent to any service: each call is only appended to Events and written to the
		/// log, with its parameters as key=value pairs.
		/// </summary>
		void Keep(string kind, AnalyticsEventType type, string name, IDictionary parameters)
		{
			Events.Add(new Entry { kind = kind, type = type, name = name, parameters = parameters });
			Debug.Log("Analytics " + kind + ": " + type + " " + name + " {" + string.Join(", ", parameters.Keys.Cast<object>().Select(k => k + "=" + parameters[k])) + "}");
		}
	}
}
