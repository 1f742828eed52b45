using UnityEngine;

namespace TabTale.Zenmenia
{
	// A role in the Role scene: posed by its role ("Role" parameter); when it is selected it shows the selection effect
	// and its Animator's "Selected" turns on.
	public class GameRoleAnimControllerView : GameView
	{
		public GameCharacterTypes gameCharacterTypes;
		public GameObject roleSelectEffect;
		GameObject mEffect;

		[Inject]
		public GameRoleUiSwitchButtonSignal roleSwitchSignal { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			roleSwitchSignal.AddListener(OnRoleSwitch);
		}

		protected override void OnUnRegister()
		{
			roleSwitchSignal.RemoveListener(OnRoleSwitch);
			base.OnUnRegister();
		}

		protected override void Start()
		{
			base.Start();
			Animator animator = GetComponent<Animator>();
			if (animator != null)
				animator.SetInteger("Role", (int)gameCharacterTypes);
		}

		void OnRoleSwitch(GameHomeCharacterView pView)
		{
			bool selected = pView.characterType == gameCharacterTypes;
			if (selected && mEffect == null && roleSelectEffect != null)
			{
				mEffect = Instantiate(roleSelectEffect, transform.position, Quaternion.identity) as GameObject;
				mEffect.transform.SetParent(transform);
			}
			else if (!selected && mEffect != null)
			{
				Destroy(mEffect);
			}
			Animator animator = GetComponent<Animator>();
			if (animator != null)
				animator.SetBool("Selected", selected);
		}
	}
}
