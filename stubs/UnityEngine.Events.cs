// Stand-in for the engine's events (UnityEngine.Events): an event whose persistent listeners are set as art.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>The host adds the persistent listeners (those the object was set up with) by AddPersistentListener.</summary>
	public class UnityEvent
	{
		readonly List<UnityAction> persistent = new List<UnityAction>();

		public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
		public int GetPersistentEventCount() { return persistent.Count; }

		public void Invoke()
		{
			foreach (UnityAction a in persistent.ToArray())
				a();
		}
	}
}
