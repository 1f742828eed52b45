namespace TabTale
{
	/// <summary>
	/// Contract to show the achievements and leaderboard screens of the social service.
	/// </summary>
	public interface ISocialService
	{
		void ShowAchievements();
		void ShowLeaderboard();
	}
}
