/*
 * mFinished makes each shown button resolve once: whichever comes first, the showTime timer or a
 * tap, sends the only score, and the other path then does nothing. SetButtonPosition places the
 * button and calls Show, which optionally pops it in and starts the timer; Init clears mFinished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	// A fashion-show dance button: tapped within showTime it sends its score and flies to the score bar; otherwise it
	// sends 0 (a miss) and goes.
	public class DanceSceneButton : GameView, IPointerClickHandler
	{
		public int score = 100;
		public float showTime = 1.5f;

		[Inject]
		public TShowSendScoreSignal sendScoreSignal { get; set; }

		protected bool mFinished;
		Vector3 mScorePos;

		public virtual void Init()
		{
			mFinished = false;
		}

		public void SetButtonPosition(CocoDanceOneButtonClickData pData, bool pPopIn, Vector3 pScorePos)
		{
			transform.localPosition = pData.position;
			Show(pPopIn, pScorePos);
		}

		protected void Show(bool pPopIn, Vector3 pScorePos)
		{
			mScorePos = pScorePos;
			if (pPopIn)
			{
				Vector3 size = transform.localScale;
				transform.localScale = Vector3.zero;
				// Grows the button from zero to the scale it had, over 0.2 seconds.
				LeanTween.scale(gameObject, size, 0.2f).setEase(LeanTweenType.easeOutQuad);
			}
			StartCoroutine(WaitForMiss());
		}

		IEnumerator WaitForMiss()
		{
			yield return new WaitForSeconds(showTime);
			if (mFinished)
				yield break;
			mFinished = true;
			sendScoreSignal.Dispatch(0);
			Destroy(gameObject);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!mFinished)
				Hit();
		}

		protected virtual void Hit()
		{
			mFinished = true;
			sendScoreSignal.Dispatch(score);
			// Stops a pop-in that is still running before the move starts.
			LeanTween.cancel(gameObject);
			// moveLocal works in parent space, so the world score position is converted first;
			// with no parent, local and world coincide.
			Vector3 to = transform.parent == null ? mScorePos : transform.parent.InverseTransformPoint(mScorePos);
			LeanTween.moveLocal(gameObject, to, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() => Destroy(gameObject));
		}
	}
}
