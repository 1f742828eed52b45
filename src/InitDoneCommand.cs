/*
 * Sets the application singleton's flag recording that Strange service initialisation has
 * completed.
 */
using strange.extensions.command.impl;
using TabTale;

namespace TabTale
{
	public class InitDoneCommand : Command
	{

		public InitDoneCommand ()
		{
		}
		
		public override void Execute()
		{
			GameApplication.Instance.StrangeServicesInitDone = true;
		}
	}
}
