/*
 * Closing destroys the popup's GameObject; after that AppModalHandle.IsOpen reads false and
 * ModalityManager drops the popup.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class AppModalView : MonoBehaviour
	{
		public void Close()
		{
			Destroy(gameObject);
		}
	}
}
