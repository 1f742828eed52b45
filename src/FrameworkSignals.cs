/*
 * Declares framework signals, each with the payload type its listeners receive; GameContext binds
 * every one of them to a command, so a dispatch runs that command with the payload.
 */
using strange.extensions.signal.impl;

namespace TabTale
{
	public class RequestBuyInAppItemSignal : Signal<IAPConfigData> {}
	public class RequestRestoreSignal : Signal {}
	public class CurrencyIncreasingSignal : Signal<GameElementData> {}
	public class CurrencyDecreasingSignal : Signal<GameElementData> {}
	public class VibrationSignal : Signal {}
	public class ShowAchievementsSignal : Signal {}
	public class ShowLeaderboardSignal : Signal {}
	public class InitDoneSignal : Signal {}
	public class ApplicationPauseSignal : Signal<bool> {}
	public class SocialNetworkUserEmailReadySignal : Signal<string> {}
}
