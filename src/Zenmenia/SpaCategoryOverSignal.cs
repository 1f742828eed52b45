/*
 * Signal that carries the AssetCategoryType of a finished spa category.
 */
using strange.extensions.context.api;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    public class SpaCategoryOverSignal : Signal<AssetCategoryType>
    {
    }
}
