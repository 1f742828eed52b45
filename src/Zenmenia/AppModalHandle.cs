using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// A popup made from a prefab under the dialog canvas; it is open until its AppModalView closes.
	/// </summary>
	public class AppModalHandle : IModalHandle
	{
		readonly string prefabPath;
		GameObject modal;

		public AppModalHandle(string prefabPath)
		{
			this.prefabPath = prefabPath;
		}

		public string Name
		{
			get { return prefabPath.Substring(prefabPath.LastIndexOf('/') + 1); }
		}

		public bool IsOpen
		{
			get { return modal != null; }
		}

		public void Open()
		{
			modal = (GameObject)Object.Instantiate(Resources.Load(prefabPath, typeof(GameObject)));
			GameObject canvas = GameObject.Find("DialogCanvas");
			if (canvas != null)
				modal.transform.SetParent(canvas.transform, false);
			if (modal.GetComponent<AppModalView>() == null)
				modal.AddComponent<AppModalView>();
		}
	}
}
