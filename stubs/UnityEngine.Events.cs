// Stand-in for the engine's events (UnityEngine.Events): an event whose persistent calls are set as art.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>A persistent call is a target object and the name of a public method without parameters, set by AddPersistentListener.</summary>
	public class UnityEvent
	{
		readonly List<(Object target, string method)> persistent = new List<(Object, string)>();

		public void AddPersistentListener(Object target, string methodName) { persistent.Add((target, methodName)); }
		public int GetPersistentEventCount() { return persistent.Count; }

		public void Invoke()
		{
			foreach (var call in persistent.ToArray())
				call.target.GetType().GetMethod(call.method, Type.EmptyTypes).Invoke(call.target, null);
		}

		internal UnityEvent Copy(Func<Object, Object> remap)
		{
			var copy = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (var call in persistent)
				copy.persistent.Add((remap(call.target), call.method));
			return copy;
		}
	}
}
