/*
 * Command that stores the injected email string in the social state model when run.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;


namespace TabTale
{
	public class SocialNetworkUserEmailReadyCommand : Command
    {
		[Inject]
		public SocialStateModel socialStateModel {get;set;}

		[Inject]
		public string email {get;set;}

		public override void Execute()
		{
			socialStateModel.SetEmail(email);
		}

	}
}
