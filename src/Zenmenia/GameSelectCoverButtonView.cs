/*
 * Picking a cover plays a sound, stores coverIndex in gameData, dispatches
 * CoverShootSelectCoverSignal, then closes the modal that holds this button.
 */
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class GameSelectCoverButtonView : GameUIButtonView
    {
        public CoverIndex coverIndex;
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public CoverShootSelectCoverSignal coverShootSelectCoverSignal { get; set; }

        protected override void ProcessButtonClick(PointerEventData eventData)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CoverShootSelectCover, SoundLayer.Main, false);
            // Set before the dispatch so listeners read the new index.
            gameData.CurSelectCoverIndex = coverIndex;
            coverShootSelectCoverSignal.Dispatch();
            GetComponentInParent<AppModalView>().Close();
        }
    }
}
