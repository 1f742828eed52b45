/*
 * Signal carrying a show flag and a spa category; listeners reload the tool tray and reset
 * painting.
 */
using UnityEngine;

namespace TabTale.Zenmenia {
    public class ShowOrHideSpaPlateSignal : strange.extensions.signal.impl.Signal<bool,AssetCategoryType> {

    }
}
