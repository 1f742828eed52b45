/*
 * Contract for banner ads with a single Hide operation.
 */
namespace TabTale.Publishing
{
	public interface IBannerAds
	{
		void Hide();
	}
}
