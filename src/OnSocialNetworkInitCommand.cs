/*
 * A command with no injected dependencies whose Execute performs no action.
 */
using strange.extensions.command.impl;

namespace TabTale
{
	public class OnSocialNetworkInitCommand : Command
	{
		public OnSocialNetworkInitCommand ()
		{
		}

		public override void Execute()
		{

		}
	}
}
