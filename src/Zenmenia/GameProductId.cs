/*
 * Ids of the game's products, full version first.
 */
namespace TabTale.Zenmenia
{
	public enum GameProductId
	{
		FullVersion,
		NoAds,
		DressupItem,
		HauteCouture,
		FashionShow,
		Photo,
		Spa
	}
}
