using UnityEngine;

namespace TabTale.Zenmenia
{
	public class AppModalView : MonoBehaviour
	{
		public void Close()
		{
			Debug.Log("Modal closed: " + name);
			Destroy(gameObject);
		}
	}
}
