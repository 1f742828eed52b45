using UnityEngine;

namespace TabTale.Zenmenia
{
	public class NetworkCheck
	{
		[Inject]
		public IModalityManager modalityManager { get; set; }

		public bool isConnected = true;

		public bool HasInternetConnection()
		{
			return isConnected;
		}

		public void ShowNoConnectionPopup()
		{
			Debug.Log("No internet connection");
			modalityManager.Add(new AppModalHandle("UIPrefabs/NoConnection_Prefab"), true);
		}
	}
}
