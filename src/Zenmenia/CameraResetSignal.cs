/*
 * Signal with one int; the photo button sends its current shot index.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    public class CameraResetSignal : Signal<int>
    {
    }
}
