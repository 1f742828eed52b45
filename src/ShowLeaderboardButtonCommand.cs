/*
 * Logs a debug entry and then asks the injected social service to display its leaderboard, with no
 * other state involved.
 */
using strange.extensions.command.impl;

namespace TabTale
{
	public class ShowLeaderboardButtonCommand : Command
	{
	    [Inject]
		public ISocialService socialService { get; set; }
     
		public ShowLeaderboardButtonCommand ()
		{
		}

		override public void Execute()
		{
          	Logger.LogDebug("ShowLeaderboardCommand", "Execute");
          

            socialService.ShowLeaderboard();

		}
	}
}
