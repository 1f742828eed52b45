using UnityEngine;

namespace TabTale.Zenmenia
{
	// A role's view in the Role scene's UI: marked while its role is the current one; when its role is chosen it dresses
	// the main character as that role.
	public class GameHomeCharacterView : GameView
	{
		public GameCharacterTypes characterType;
		public GameObject selectedMark;

		[Inject]
		public GameRoleUiSwitchButtonSignal roleSwitchSignal { get; set; }

		[Inject]
		public GameRoleSignal gameRoleSignal { get; set; }

		[Inject]
		public GamePlayerDressController dressController { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			roleSwitchSignal.AddListener(OnRoleSwitch);
			if (selectedMark != null)
				selectedMark.SetActive(characterType == gameData.curRole);
		}

		protected override void OnUnRegister()
		{
			roleSwitchSignal.RemoveListener(OnRoleSwitch);
			base.OnUnRegister();
		}

		void OnRoleSwitch(GameHomeCharacterView pView)
		{
			if (selectedMark != null)
				selectedMark.SetActive(pView == this);
			if (pView == this && dressController.mCharacterController != null)
				gameRoleSignal.Dispatch(characterType, dressController.mCharacterController, true);
		}
	}
}
