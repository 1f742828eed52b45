/*
 * A view whose click handler is empty; its register hooks only call the base.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{	
	public class GameConfigButtonView : GameView
	{
		public void OnClick ()
		{
		}

		protected override void OnRegister ()
		{
			base.OnRegister ();
		}

		protected override void OnUnRegister ()
		{
			base.OnUnRegister ();
		}
		
	}
}
