using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Lives on the root object: each frame the Escape key is a back press, offered to the newest
	/// listener first and on to older ones until one handles it.
	/// </summary>
	public class BackButtonService : MonoBehaviour
	{
		readonly List<IBackButtonListener> listeners = new List<IBackButtonListener>();

		public void AddListener(IBackButtonListener listener)
		{
			listeners.Remove(listener);
			listeners.Add(listener);
		}

		public void RemoveListener(IBackButtonListener listener)
		{
			listeners.Remove(listener);
		}

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
				HandleBackButtonPress();
		}

		public bool HandleBackButtonPress()
		{
			IBackButtonListener[] current = listeners.ToArray();
			for (int i = current.Length - 1; i >= 0; i--)
			{
				if (current[i].HandleBackButtonPress())
					return true;
			}
			return false;
		}
	}
}
