// Stand-in for the platform's social service (game centre / play games): opening its UI is recorded and logged.
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace Platform
{
	public class PlatformSocial : ISocialService
	{
		public readonly List<string> Opened = new List<string>();

		public void ShowAchievements()
		{
			Open("achievements");
		}

		public void ShowLeaderboard()
		{
			Open("leaderboard");
		}

		void Open(string screen)
		{
			Opened.Add(screen);
			Debug.Log("Social: " + screen + " UI opened");
		}
	}
}
