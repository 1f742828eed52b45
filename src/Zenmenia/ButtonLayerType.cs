/*
 * Layer choice for a button: none or the UI layer.
 */
namespace TabTale.Zenmenia
{
	public enum ButtonLayerType
	{
		None,
		UI
	}
}
