/*
 * Ids of common buttons, sent with GameCommonIdButtonSignal.
 */
namespace TabTale.Zenmenia
{
	public enum GameButtonID
	{
		GoStore,
		TShow_Pause,
		TShow_Pause_Continue,
		TShow_Pause_Map,
		TShow_Finish_OK,
		TShow_Turital_OK
	}
}
