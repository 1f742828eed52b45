/*
 * A store button for one product. On registration it resolves the product's item config and shows
 * either the localized price or an "unlocked" label. On click it starts a purchase, or shows a
 * no-connection popup when offline. It listens for purchase and price-refresh signals from every
 * buy button, so buying the full version or the last remaining product updates every button on
 * screen. Ownership is written to InventoryStateModel, and IsItemPurchased is the single place
 * that decides and shows the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace TabTale.Zenmenia
{
    [RequireComponent(typeof(Button))]
    public class GameBuyButtonView : GameUIButtonView
    {
        /// <summary>
        /// Converted to a bundle identifier and then to itemConfig in OnRegister; most members
        /// below depend on itemConfig being set there.
        /// </summary>
        public GameProductId targetProductId;
        private string itemID;
        public ItemConfigData itemConfig;
        public Text price;
        public StoreType storeType;
        public bool tweenScale;
        [Inject]
        public RequestUpdatePriceSignal requestUpdatePriceSignal { get; set; }
        [Inject]
        public IBillingService billingService { get; set; }
        [Inject]
        public RequestBuyInAppItemSignal requestBuyItemSignal { get; set; }
        [Inject]
        public PurchasedItemSignal purchasedItemSignal { get; set; }
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public NetworkCheck networkCheck { get; set; }
        [Inject]
        public StoreManager storeManager { get; set; }
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public GameMainController mainCtrl { get; set; }
        [Inject]
        public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }
        [Inject]
        public GamePluginManager pluginManager { get; set; }
        [Inject]
        public StorePopupCloseSignal storePopupCloseSignal { get; set; }

        /// <summary>
        /// Holds the main controller's scene-lock flag as it was when this button's own item was
        /// bought.
        /// </summary>
        private bool mCurSceneIsLock;

        protected override void OnRegister()
        {
            base.OnRegister();
            // A mini-store button stays visible only for the product mapped to the current scene
            // or for the full version. Hidden buttons return before adding listeners or loading a
            // config.
            if (storeType == StoreType.Mini && targetProductId !=gameData.SceneMiniStoreMappingProduct(gameData.currentSceneId) && targetProductId != GameProductId.FullVersion)
            {
                gameObject.transform.gameObject.SetActive(false);
                return;
            }
            purchasedItemSignal.AddListener(OnPurchase);
            requestUpdatePriceSignal.AddListener(updatePriceLabel);
            itemID = gameData.GetProductBundleIdentifier(targetProductId);
            itemConfig = itemConfigModel.GetItem(itemID);
            // The label is cleared first, so it stays empty if no localized price is available.
            price.text = string.Empty;
            // Purchased items skip the price lookup; the call has already set the unlocked text.
            if (!IsItemPurchased())
            {
                UpdatePrice();
            }

            if (tweenScale)
            {

                // Starts an endless ping-pong scale tween; ProcessButtonPress pauses and restarts
                // it around presses.
                LeanTween.scale(gameObject, Vector3.one * 1, 1).setLoopPingPong();
            }
        }

        protected override void OnUnRegister()
        {
            purchasedItemSignal.RemoveListener(OnPurchase);
            requestUpdatePriceSignal.RemoveListener(updatePriceLabel);
            base.OnUnRegister();
        }

        /// <summary>
        /// Already-owned items only log a warning; otherwise the purchase needs an internet
        /// connection.
        /// </summary>
        public void OnClick()
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
            bool tHasItem = inventoryStateModel.HasItem(itemConfig.id);

            if (tHasItem == true)
            {
                UnityEngine.Debug.LogWarning("Is Already Buy Item");
            }
            else
            {
                if (networkCheck.HasInternetConnection ()) {
                storeManager.PurchaseItem(itemConfig.id);
                } else {
                    networkCheck.ShowNoConnectionPopup ();   
                }
            }
        }

        /// <summary>
        /// Pressing cancels the pulse. Releasing snaps the scale back to one and restarts the pulse
        /// between 1 and 0.9. The base handler runs afterwards in both cases.
        /// </summary>
        protected override void ProcessButtonPress(UnityEngine.EventSystems.PointerEventData eventData, bool pressDown)
        {
            if (pressDown == true)
            {
                if (tweenScale == true && LeanTween.isTweening(gameObject) == true)
                {
                    LeanTween.cancel(gameObject);
                }
            }
            else
            {
                if (tweenScale == true)
                {
                    transform.localScale = Vector3.one;
                    LeanTween.scale(gameObject, Vector3.one * 0.9f, 1).setLoopPingPong();
                }
            }
            base.ProcessButtonPress(eventData, pressDown);
        }

        /// <summary>
        /// Runs on every buy button for every purchase. Only this button's item or the full version
        /// is acted on. Buying the full version therefore marks every listening button's item as
        /// owned.
        /// </summary>
        public void OnPurchase(ItemConfigData purchasedItem)
        {
            if (purchasedItem.id != itemConfig.id && purchasedItem.id != gameData.GetProductBundleIdentifier(GameProductId.FullVersion)) return;
            if (purchasedItem.id == itemConfig.id)
            {
                mCurSceneIsLock = mainCtrl.getCurSceneLock;
            }
            inventoryStateModel.SetQuantity(itemConfig.id, 1);
            // Updates the label; the return value is not needed here.
            IsItemPurchased();
            refreshRvSignal.Dispatch();
            // The steps below run only on the button whose own item was bought, so they happen
            // once per purchase.
            if (purchasedItem.id == itemConfig.id)
            {
                pluginManager.PurchaseRecord();
                // The full version grants every product in the product dictionary with quantity 1.
                if (purchasedItem.id == gameData.GetProductBundleIdentifier(GameProductId.FullVersion))
                {
                    foreach (var item in gameData.GetGameProductIdsDic.Values)
                    {
                        inventoryStateModel.SetQuantity(item, 1);
                    }
                }
                // Makes all buy buttons re-run IsItemPurchased against the updated inventory.
                requestUpdatePriceSignal.Dispatch();

                if (storeType == StoreType.Mini)
                {
                    storePopupCloseSignal.Dispatch();
                }
            }
        }

        void updatePriceLabel()
        {
            IsItemPurchased();
        }

        /// <summary>
        /// Syncs billing state into the inventory, then shows the unlocked label. Full-version
        /// buttons are also granted when every other product is bought. Example: with products A, B
        /// and Full, if billing reports A and B purchased, Full gets quantity 1. Returns true only
        /// for a non-consumable that is owned. Consumables always return false and keep their price
        /// label.
        /// </summary>
        public bool IsItemPurchased()
        {
            if (targetProductId == GameProductId.FullVersion && !inventoryStateModel.HasItem(itemConfig.id))
            {
                bool tAllUnlocked = true;
                foreach (var item in gameData.GetGameProductIdsDic.Values)
                {
                    // Skips the full version's own entry so it does not block its own unlock.
                    if (item == itemConfig.id)
                    {
                        continue;
                    }
                    else if (!billingService.IsPurchased(item))
                    {
                        tAllUnlocked = false;
                        break;
                    }
                }
                if (tAllUnlocked)
                {
                    inventoryStateModel.SetQuantity(itemConfig.id, 1);
                }
            }
            // Owning the full version through billing also counts as owning this item.
            if (billingService.IsPurchased(itemConfig.id) || billingService.IsPurchased(gameData.GetProductBundleIdentifier(GameProductId.FullVersion)))
            {
                inventoryStateModel.SetQuantity(itemConfig.id, 1);
            }
            var hasItem = inventoryStateModel.HasItem(itemConfig.id);
            //不是可消费类 
            if (!IsConsumableItem())
            {
                if (hasItem)
                {
                    price.text = GameLocalization.Get("txt_store_product_unlocked");
                    return true;
                }
            }
            return false;
        }

        private bool IsConsumableItem()
        {
            // An item with no IAP config id counts as non-consumable.
            return !string.IsNullOrEmpty(itemConfigModel.GetIAPConfigID(itemConfig.id)) && billingService.IsConsumable(itemConfigModel.GetIAPConfigID(itemConfig.id));
        }

        void UpdatePrice()
        {
            // The label keeps its previous text when the billing service returns an empty string.
            var p = billingService.GetLocalizedPriceString(itemConfigModel.GetIAPConfigID(itemConfig.id));
            if (!string.IsNullOrEmpty(p))
                price.text = p;
        }

        /// <summary>
        /// Waits until the end of the frame, then re-runs the purchase check and label update.
        /// </summary>
        IEnumerator CheckAllSmallPackUnlocked ()
        {
            yield return new WaitForEndOfFrame ();
            Debug.LogError ("~~~~~~~ : " + itemConfig.id);
            IsItemPurchased ();
        }
    }
}
