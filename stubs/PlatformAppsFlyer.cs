// Stand-in for the AppsFlyer attribution SDK: keeps and logs the purchases reported.
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace Platform
{
	public class PlatformAppsFlyer : IAppsFlyer
	{
		public readonly List<string> Purchases = new List<string>();

		public void ReportPurchase(string price, string currency)
		{
			Purchases.Add(price + " " + currency);
			Debug.Log("AppsFlyer: purchase " + price + " " + currency);
		}
	}
}
