/*
 * Color choices for an asset: Default and six named colors.
 */
namespace TabTale.Zenmenia
{
	public enum AssetColorType
	{
		Default,
		Color_Blue,
		Color_Blue1,
		Color_Red,
		Color_Green,
		Color_Purple,
		Color_Yellow
	}
}
