/*
 * A signal carrying a list of GameElementData to its listeners.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using UnityEngine;
using System.Collections.Generic;

namespace TabTale
{
    public class RestrictionsNotMetSignal : Signal<List<GameElementData>>
	{
    
    }
}
