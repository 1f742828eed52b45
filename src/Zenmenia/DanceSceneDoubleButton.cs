/*
 * Extends DanceSceneButton with two targets. Init shows both targets. setButtonPosition places
 * them from the click data and then shows the button. Each click hides one target, and once
 * neither shows the click calls Hit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	// Two targets: both must be tapped (each tap takes one away) within showTime to score.
	public class DanceSceneDoubleButton : DanceSceneButton
	{
		public GameObject firstButton;
		public GameObject secondButton;

		public override void Init()
		{
			base.Init();
			SetShown(firstButton, true);
			SetShown(secondButton, true);
		}

		public void setButtonPosition(CocoDanceTwoButtonClickData pData, bool pPopIn, Vector3 pScorePos)
		{
			if (firstButton != null)
				firstButton.transform.localPosition = pData.firstPosition;
			if (secondButton != null)
				secondButton.transform.localPosition = pData.secondPosition;
			Show(pPopIn, pScorePos);
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if (mFinished)
				return;
			// Each click hides firstButton while it shows, otherwise secondButton, so two clicks
			// score. A target left null counts as already hidden, so with only one assigned a
			// single click calls Hit.
			if (IsShown(firstButton))
				firstButton.SetActive(false);
			else if (IsShown(secondButton))
				secondButton.SetActive(false);
			if (!IsShown(firstButton) && !IsShown(secondButton))
				Hit();
		}

		static bool IsShown(GameObject pButton)
		{
			return pButton != null && pButton.activeSelf;
		}

		static void SetShown(GameObject pButton, bool pShown)
		{
			if (pButton != null)
				pButton.SetActive(pShown);
		}
	}
}
