using strange.extensions.command.impl;
using TabTale;
using UnityEngine;

namespace TabTale
{
    public class PurchasesRestoredCommand : Command
    {
        public PurchasesRestoredCommand()
        {
        }

        override public void Execute()
        { 
			// Stores 1 under "restoredPurchases" in PlayerPrefs, so the flag persists across
			// sessions for any code that reads that key.
			PlayerPrefs.SetInt("restoredPurchases", 1);
        }
    }
}
