/*
 * Strange signal carrying an on/off flag and a button ID, which switch buttons match against their
 * own ID.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{

    public class ChangeSwitchButtonStatusSignal : Signal<bool, GameButtonID>
    {

    }
}
