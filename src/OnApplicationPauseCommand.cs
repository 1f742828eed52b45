/*
 * When run, this only writes a marker line to the Unity log and changes no state.
 */
using UnityEngine;
using strange.extensions.command.impl;
using TabTale;

namespace TabTale
{
	public class OnApplicationPauseCommand : Command
	{
		public OnApplicationPauseCommand ()
		{
		}

		public override void Execute ()
		{
            Debug.Log("OnApplicationPauseCommand -------------------->");
		}
	}
}
