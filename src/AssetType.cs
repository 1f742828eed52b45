/*
 * Kinds of asset: a texture, an asset bundle or text.
 */
namespace TabTale
{
	public enum AssetType
	{
		Texture,
		AssetBundle,
		Text
	}
}
