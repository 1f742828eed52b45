/*
 * Scene ids; saved records hold them as numbers, so keep the order.
 */
namespace TabTale.Zenmenia
{
	public enum GameSceneId
	{
		MainMapScene,
		CoverPage,
		Map,
		Home,
		Dress,
		Haute,
		Mall,
		MakeUp,
		Spa,
		PhotoStudio,
		TShow,
		CoverShoot,
		Store
	}
}
