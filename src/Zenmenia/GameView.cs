/*
 * Calls OnRegister once, after the base Awake has registered the view with a context, and calls
 * OnUnRegister on destroy only if OnRegister ran.
 */
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{
	public class GameView : View
	{
		bool registered;

		protected override void Awake()
		{
			base.Awake();
			if (registeredWithContext && !registered)
			{
				registered = true;
				OnRegister();
			}
		}

		protected override void OnDestroy()
		{
			if (registered)
			{
				registered = false;
				OnUnRegister();
			}
			base.OnDestroy();
		}

		protected virtual void OnRegister()
		{
		}

		protected virtual void OnUnRegister()
		{
		}
	}
}
