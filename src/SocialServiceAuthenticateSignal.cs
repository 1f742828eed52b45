/*
 * Signal that carries a bool and a string to its listeners.
 */
using strange.extensions.signal.impl;

namespace TabTale
{
	public class SocialServiceAuthenticateSignal : Signal<bool, string> {}

}
