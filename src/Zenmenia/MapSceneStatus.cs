/*
 * Seven values, None = 0 through ChangeLevle = 6, in declared order.
 */
namespace TabTale.Zenmenia
{
	public enum MapSceneStatus
	{
		None,
		PlayAnim,
		Play,
		ShowRateUs,
		ShowPhoneMsg,
		ShowStore,
		ChangeLevle
	}
}
