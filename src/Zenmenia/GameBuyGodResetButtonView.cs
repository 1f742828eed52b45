/*
 * A debug button that steps through three states stored in recordModel.IsGodOrReset. In state 0
 * ("God") a click grants the full version by dispatching a purchase signal. In state 1 ("Reset") a
 * click deletes the saved game database. State 2 ("Restart") ignores clicks. With debugMode false,
 * the button is hidden as soon as it registers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;

namespace TabTale.Zenmenia
{
    public class GameBuyGodResetButtonView : GameView, IPointerClickHandler
    {
        bool debugMode = false;
        Text flagText;

        [Inject]
        public InventoryStateModel inventoryModel { get; set; }
        [Inject]
        public GameRecordStateModel recordModel { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }
        [Inject]
        public PurchasedItemSignal purchasedItemSignal { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
        public GameObject maskObj;

        protected override void OnRegister()
        {
            base.OnRegister();
            // Position and label are set before the object is deactivated, so both are ready if
            // debugMode is turned on.
            transform.localPosition = new Vector3(-400, 300, 0);
            flagText = GetComponentInChildren<Text>();
            SetText();
            gameObject.SetActive(debugMode);
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
            switch (recordModel.IsGodOrReset)
            {
                case 0:
                    var itemId = gameData.GetProductBundleIdentifier(GameProductId.FullVersion);
                    // If the full version is already owned, the click does nothing and the state
                    // stays at 0.
                    if (inventoryModel.HasItem(itemId))
                    {
                        return;	
                    }
                    ItemConfigData itemConfig = itemConfigModel.GetItemByIapConfigId(itemId);
                    // When no config matches, nothing is granted, but the state still moves to 1.
                    if (itemConfig != null)
                    {
                        // Goes through the normal purchase signal, so buy buttons react as they
                        // would to a real purchase.
                        purchasedItemSignal.Dispatch(itemConfig);
                    }
                    flagText.text = "Reset";
                    recordModel.IsGodOrReset = 1;
                    break;
                case 1:
                    // Removes the database file under persistentDataPath/DB; a missing file is
                    // skipped.
                    string tFilePath = Application.persistentDataPath + "/DB/game.db";
                    Debug.LogError(tFilePath);
                    if (File.Exists(tFilePath))
                    {
                        File.Delete(tFilePath);
                    }

                    flagText.text = "Restart";
                    recordModel.IsGodOrReset = 2;
                    // Shows the optional mask by setting its scale to one.
                    if (maskObj != null)
                    {
                        maskObj.transform.localScale = Vector3.one;
                    }
                    break;
            }
        }

        /// <summary>
        /// Any state other than 0, 1 or 2 leaves the label text unchanged.
        /// </summary>
        private void SetText()
        {
            switch (recordModel.IsGodOrReset)
            {
                case 0:
                    flagText.text = "God";
                    break;
                case 1:
                    flagText.text = "Reset";
                    break;
                case 2:
                    flagText.text = "Restart";
                    break;
            }
        }
    }
}
