/*
 * Shows a countdown of the main controller's daily remaining time while the TShow scene is locked.
 * When the time runs out or the scene unlocks, it hides the objects in trans.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{	
	public class MapDailyTimer : GameView
	{
		[Inject] public GameMainController mainCtrl { get; set; }
        public TextMesh text;
        public Transform[] trans;

        protected override void Start ()
		{
			base.Start ();
			// Runs on mainCtrl, so the coroutine outlives this view; the text null checks stop it
			// after the view is destroyed.
			mainCtrl.StartCoroutine (UpdateRemainingTimeLabel ());
		}

		IEnumerator UpdateRemainingTimeLabel ()
		{
			var remainingTime = mainCtrl.dailyRemaining;
			Debug.LogWarning ("remainingTime : " + remainingTime.TotalSeconds);
			while (remainingTime.TotalSeconds > 0 && mainCtrl.GetSceneIsLocked (GameSceneId.TShow)) {
				if (text == null) {
					yield break;
				}
				// Uses only the Hours component, so a whole day or more is dropped; 1h 5m 9s shows
				// as "01:05:09".
				var timeText = string.Format ("{0:D2}:{1:D2}:{2:D2}",
					              remainingTime.Hours,
					              remainingTime.Minutes,
					              remainingTime.Seconds);

                text.text = timeText;
				yield return new WaitForSeconds (1f);
				remainingTime = mainCtrl.dailyRemaining;
			}
			if (text == null) {
				yield break;
			}

            for (int i = 0; i < trans.Length; i++)
            {
                trans[i].gameObject.SetActive(false);
            }
		}
    }

}
