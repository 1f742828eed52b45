namespace TabTale.Publishing
{
	public interface IBannerAds
	{
		void Show();
		void Hide();
	}
}
