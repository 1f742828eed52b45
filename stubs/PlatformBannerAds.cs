// Stand-in for the banner ads plugin: keeps whether the banner is showing.
using TabTale.Publishing;
using UnityEngine;

namespace Platform
{
	public class PlatformBannerAds : IBannerAds
	{
		public bool IsShowing { get; private set; } = true;

		public void Hide()
		{
			IsShowing = false;
			Debug.Log("Banner: hidden");
		}
	}
}
