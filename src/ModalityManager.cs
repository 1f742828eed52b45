using System.Collections.Generic;

namespace TabTale
{
	/// <summary>
	/// Opens modals as they are added; the modal name is that of the last one still open.
	/// </summary>
	public class ModalityManager : IModalityManager
	{
		readonly List<IModalHandle> modals = new List<IModalHandle>();

		public string ModalName
		{
			get
			{
				modals.RemoveAll(modal => !modal.IsOpen);
				return modals.Count == 0 ? string.Empty : modals[modals.Count - 1].Name;
			}
		}

		public IModalHandle Add(IModalHandle handle, bool overlay)
		{
			handle.Open();
			modals.Add(handle);
			return handle;
		}
	}
}
