/*
 * Keeps a static reference to the most recently awakened instance and a settable flag that marks
 * service setup as done.
 */
using UnityEngine;

namespace TabTale
{
	public class GameApplication : MonoBehaviour
	{
		public static GameApplication Instance { get; private set; }

		public bool StrangeServicesInitDone { get; set; }

		void Awake()
		{
			Instance = this;
		}
	}
}
