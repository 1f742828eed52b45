/*
 * Lets a UI object respond to the back button as if it were pressed. While registered, the view
 * stays subscribed to the injected BackButtonService. On a back press it sends the attached
 * analytics data, fires the attached Button's click, or both.
 */
using UnityEngine;
using TabTale;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TabTale.Zenmenia
{
	public class GameBackButtonHandleView : GameView, IBackButtonListener
    {
        [Inject]
        public BackButtonService backButtonService { get; set; }

        public bool handleFlurryEvent = true;
        public bool handleClickEvent = true;

        protected override void OnRegister()
        {
            // Subscription comes after base registration so injected services are in place, and
            // unsubscription comes before base teardown.
            base.OnRegister();
            SubscribeToBackButtonEvent();
        }

        protected override void OnUnRegister()
        {
            UnSubscribeFromBackButtonEvent();
            base.OnUnRegister();
        }

        public void SubscribeToBackButtonEvent()
        {
            backButtonService.AddListener(this);
        }

        public void UnSubscribeFromBackButtonEvent()
        {
            backButtonService.RemoveListener(this);
        }

        /// <summary>
        /// Returns true if either action ran, so callers can tell whether this listener handled the
        /// press.
        /// </summary>
        public bool HandleBackButtonPress()
        {
            bool tIsAction = false;
            if (handleFlurryEvent == true && gameObject.GetComponent<GameButtonFlurryView>() != null)
            {
                gameObject.GetComponent<GameButtonFlurryView>().SendFlurryData();
                tIsAction = true;
            }
            // Fires only when the Button has persistent (inspector-assigned) listeners; listeners
            // added only at runtime are not counted.
            if (handleClickEvent == true && gameObject.GetComponent<Button>() != null && gameObject.GetComponent<Button>().onClick.GetPersistentEventCount()>0)
            {
                gameObject.GetComponent<Button>().onClick.Invoke();
                tIsAction = true;
            }
            return tIsAction;
        }
    }
}
