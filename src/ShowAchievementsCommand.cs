/*
 * Logs a debug entry and then asks the injected social service to display its achievements screen,
 * doing nothing else.
 */
using strange.extensions.command.impl;

namespace TabTale
{
	public class ShowAchievementsCommand : Command
	{
		[Inject]
		public ISocialService socialService { get; set; }
		
		public ShowAchievementsCommand()
		{
		}

		override public void Execute()
		{
            Logger.LogDebug("AchievementsButtonCommand", "Execute");
          
            socialService.ShowAchievements();
		}
	}
}
