/*
 * Calls GameData.RandromPropertys, then dispatches the dress codes change signal, so listeners run
 * only after that call has finished.
 */
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
	public class RequestDressCodesCommand : Command
	{
		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public DressCodesChangeSignal dressCodesChangeSignal { get; set; }

		public override void Execute()
		{
			gameData.RandromPropertys();
			dressCodesChangeSignal.Dispatch();
		}
	}
}
