/*
 * Parameterless signal; buy buttons re-check ownership and labels.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    public class RequestUpdatePriceSignal : Signal
    {
    }
}
