/*
 * Treats any reachability other than NotReachable as online, and shows a no-connection prefab
 * through the injected modality manager.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class NetworkCheck
	{
		[Inject]
		public IModalityManager modalityManager { get; set; }

		public bool HasInternetConnection()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public void ShowNoConnectionPopup()
		{
			modalityManager.Add(new AppModalHandle("UIPrefabs/NoConnection_Prefab"), true);
		}
	}
}
