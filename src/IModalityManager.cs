namespace TabTale
{
	/// <summary>
	/// Takes modals as they are added and reports the name of the current one.
	/// </summary>
	public interface IModalityManager
	{
		string ModalName { get; }
		IModalHandle Add(IModalHandle handle, bool overlay);
	}
}
