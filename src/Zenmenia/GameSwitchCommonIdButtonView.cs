/*
 * A button that dispatches its GameButtonID and plays the common click sound when clicked, and
 * swaps between its on and off sprites when ChangeSwitchButtonStatusSignal carries its ID.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{

    public class GameSwitchCommonIdButtonView : GameUIButtonView
    {

        public GameButtonID selfButtonId;

        public Sprite OnNormalImageSpr;             //on状态
        public Sprite OffNormalImageSpr;            //off状态
        private bool isOn;

        /// <summary>
        /// When false, clicks dispatch no ID signal and play no sound.
        /// </summary>
        public bool handleButtonClick = true;

        [Inject]
        public GameCommonIdButtonSignal idButtonSignal { get; set; }

        [Inject]
        public SoundManager soundMangager { get; set; }

        [Inject]
        public ChangeSwitchButtonStatusSignal mChangeSwitchButtonStatusSignal { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();

            mChangeSwitchButtonStatusSignal.AddListener( changeButtonStatus );
        }

        protected override void OnUnRegister()
        {
            mChangeSwitchButtonStatusSignal.RemoveListener( changeButtonStatus );

            base.OnUnRegister();
        }

        private void processButtonClick( PointerEventData eventData )
        {
        }

        public void OnButtonClick()
        {
            idButtonSignal.Dispatch(selfButtonId);
            soundMangager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main);
        }

        /// <summary>
        /// Does not call the base click handler.
        /// </summary>
        protected override void ProcessButtonClick(PointerEventData eventData)
        {
            if ( handleButtonClick )
            {
                OnButtonClick();    
            }
            
        }

        protected override void ProcessButtonPress(PointerEventData eventData, bool pressDown)
        {
            base.ProcessButtonPress( eventData, pressDown );
        }

        /// <summary>
        /// Ignores events for other IDs; each matching event sets the sprite even if the state is
        /// unchanged, and needs an Image component on this object.
        /// </summary>
        private void changeButtonStatus( bool pIsOn, GameButtonID pButtonId )
        {
            if (pButtonId == selfButtonId)
            {
                isOn = pIsOn;

                if (isOn)
                     GetComponent<Image>().sprite = OnNormalImageSpr;
                else
                    GetComponent<Image>().sprite = OffNormalImageSpr;

            }
        }
        
    }


}
