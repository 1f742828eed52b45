/*
 * Routes RequestPlayAnimSignal to the Animator on this object. The listener is added on register
 * and removed on unregister. Each request applies only to the character whose selfCharacterName
 * matches the name sent.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	// Sets the character's Animator parameter "AnimEvent" to the requested value (AnimEventType or a pose number).
	public class GameAnimtorController : GameView
	{
		const string AnimEventParameter = "AnimEvent";

		[Inject]
		public RequestPlayAnimSignal requestPlayAnimSignal { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			requestPlayAnimSignal.AddListener(OnRequestPlayAnim);
		}

		protected override void OnUnRegister()
		{
			requestPlayAnimSignal.RemoveListener(OnRequestPlayAnim);
			base.OnUnRegister();
		}

		void OnRequestPlayAnim(string pCharacterName, int pAnimEvent)
		{
			// Both components are looked up on every request. GameCharacterController's Awake adds
			// this controller and an Animator to its own object.
			GameCharacterController character = GetComponent<GameCharacterController>();
			Animator animator = GetComponent<Animator>();
			if (!enabled || character == null || animator == null || character.selfCharacterName != pCharacterName)
				return;
			animator.SetInteger(AnimEventParameter, pAnimEvent);
		}
	}
}
