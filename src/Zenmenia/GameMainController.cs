/*
 * Sets up app-wide game state when this view registers, and answers questions about scene locks,
 * the daily timer and the rate-us prompt. OnRegister copies install and character data from the
 * saved record into GameData. On a new install it holds interstitials back for 120 seconds. On
 * Android it starts a coroutine that waits for a network connection and then asks for a purchase
 * restore. OnRestoreEvent writes restored products into the inventory, which GetProdectIsLocked
 * reads, so scene locks follow purchases. ShowShieldMask pairs a blocking overlay with the
 * platform activity indicator.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	public class GameMainController : GameView
	{
		[Inject]
		public GameRecordStateModel gameRecord{get;set;}
		
		[Inject]
		public GameData gameData{get;set;}			

		[Inject]
		public InventoryStateModel inventoryStateModel{get;set;}

		[Inject]
		public RequestRestoreSignal requestRestoreSignal{get;set;}

		[Inject]
		public PurchasesRestoredSignal purchaseRestoredSingal {get;set;}

		[Inject]
		public NetworkCheck networkCheck{get;set;}

		[Inject]
		public IBillingService billingService {get;set;}

		[Inject]
		public PurchasedItemSignal purchasedItemSignal{get;set;}

		[Inject]
		public ItemConfigModel itemConfigModel{get;set;}		

		#region implemented abstract members of SignalContextView
		
		protected override void OnRegister ()
		{
			base.OnRegister ();

			gameData.AppIsNewInstalled = gameRecord.AppIsNewInstalled;
			Debug.LogWarning("Is App New Installed ? "+gameData.AppIsNewInstalled+" Current Version : "+gameRecord.AppVersion);
			// Interstitials are allowed by default. Only a fresh install turns them off, until
			// LimitInsterstitialShow turns them back on.
			shouldShowInsterstitial = true;
			if (gameData.AppIsNewInstalled) {
				shouldShowInsterstitial = false;
				StartCoroutine(LimitInsterstitialShow());
			}

			// None means there is no saved choice, so curRole keeps whatever GameData already
			// holds.
			if (gameRecord.GetCharacterRecordData.GetRecordCharacterType() != GameCharacterTypes.None) {
				gameData.curRole = gameRecord.GetCharacterRecordData.GetRecordCharacterType();
			}

			// The restore runs as a coroutine so that waiting for a connection does not hold up
			// registration.
			StartCoroutine (StartRestoreProcess ());
			AllowUiTouch = true;
		}
		
		//when view Removed from signal listeners
		protected override void OnUnRegister ()
		{
			//If you are listening to something that should not exist after the context is destroyed then make sure to remove/unregister
			purchaseRestoredSingal.RemoveListener(OnRestoreEvent);	
			base.OnUnRegister ();
		}		
		#endregion

		public bool AllowUiTouch{ get ; set; }

		/// <summary>
		/// Keeps start and stop calls balanced: a second start is ignored, and a stop does nothing
		/// unless a start is active.
		/// </summary>
		private bool mIndicatorIsShowing;
		private string indicatorText = string.Empty;

		/// <summary>
		/// The text is stored but not passed to the platform indicator. The indicator style is set
		/// again before each start.
		/// </summary>
		public void StartActivityIndicator(string pIndicatorText) {
			if(mIndicatorIsShowing){
				return;
			}
			
			mIndicatorIsShowing = true;
			indicatorText = pIndicatorText;
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
			Handheld.StartActivityIndicator();
		}
		
		public void StopActivityIndicator() {

			if(!mIndicatorIsShowing){
				return;
			}
			
			mIndicatorIsShowing = false;
			indicatorText = string.Empty;
			Handheld.StopActivityIndicator();
		}

		IEnumerator StartRestoreProcess()
		{
			// Only Android restores here. On any other platform the coroutine ends at once and no
			// listener is added.
			if (Application.platform != RuntimePlatform.Android) yield break;

			// Polls every 0.1 s with no timeout, so while there is no connection the restore is
			// never requested.
			while (!networkCheck.HasInternetConnection ()) {
				yield return new WaitForSeconds(0.1f);
			} 

			// The listener is added just before the dispatch, and OnRestoreEvent removes it after
			// handling one result.
			purchaseRestoredSingal.AddListener(OnRestoreEvent);	
			requestRestoreSignal.Dispatch();
		}

		void OnRestoreEvent(bool success)
		{
			if (success) {
				string fullVersionProductId = gameData.GetProductBundleIdentifier(GameProductId.FullVersion);
				bool hasFullVersion = false;
				if(billingService.IsPurchased(fullVersionProductId))
				{
					hasFullVersion = true;
				}

				// Owning the full version counts as owning every product. For example, with the
				// full version bought and three ids in the map, three purchase signals fire and
				// each id gets quantity 1.
				foreach (string aId in gameData.GetGameProductIdsDic.Values) {
					bool purchased = hasFullVersion || billingService.IsPurchased(aId);
					if(purchased)
					{
						purchasedItemSignal.Dispatch(itemConfigModel.GetItem(aId));						
						inventoryStateModel.SetQuantity(aId, 1);
					}					
				}	
			}
			// The listener is removed on failure as well, so only the first restore result is
			// handled.
			purchaseRestoredSingal.RemoveListener(OnRestoreEvent);	
		}

		public void ShowShieldMask(bool enableMask){
			if (enableMask) {
				// The mask is parented to a sibling named DialogCanvas, and its scale is reset to
				// one after reparenting.
				canvasDialogTrans = transform.parent.FindChild ("DialogCanvas");
				shieldMaskObj = Instantiate(Resources.Load("UIPrefabs/Shield_Mask", typeof(GameObject))) as GameObject;
				shieldMaskObj.transform.SetParent(canvasDialogTrans);
				shieldMaskObj.transform.localScale = Vector3.one;
				StartActivityIndicator(string.Empty);
			} else {
				if(shieldMaskObj != null){
					Destroy(shieldMaskObj);
					shieldMaskObj = null;
				}
				StopActivityIndicator();
			}
		}

		public bool IsUGUITouched
		{
			get{
				if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.Android)
				{
					// On mobile the check uses the first touch's finger id. Input.GetTouch(0)
					// needs an active touch, so read this property only while the screen is being
					// touched.
					return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
				}			
				return  EventSystem.current.IsPointerOverGameObject();
			}
		}

		IEnumerator TestCoro()
		{
			Debug.LogWarning("GameMainController - > 000");
			yield return new WaitForSeconds(10F);
			Debug.LogWarning("GameMainController - > 111");
		}

		public bool shouldShowInsterstitial{ get; set;}
		private Transform canvasDialogTrans;
		private GameObject shieldMaskObj;

		IEnumerator LimitInsterstitialShow()
		{
			// The deadline is 120 seconds from now in Time.time, checked at the end of each frame.
			float pLimitTime = Time.time + 120f;

			while (pLimitTime > Time.time) {
				yield return new WaitForEndOfFrame();
			}

			shouldShowInsterstitial = true;
		}

		/// <summary>
		/// 是否可以弹出评论框
		/// </summary>
		/// <value><c>true</c> if can show rateus; otherwise, <c>false</c>.</value>
		public bool canShowRateus{
			get{
				// Once the rate-us scene count reaches the limit, the prompt is always allowed.
				// Otherwise, if TShow is listed, the first read sets firstMainEndRateUsUsed and
				// returns false, and later reads return true. Reading this property changes saved
				// state.
				if (gameData.RateusSceneList.Count >= gameData.rateusSceneNumberLimit) {
					return true;
				}
				else{
					if(gameData.RateusSceneList.Contains(GameSceneId.TShow)){
						if(gameRecord.firstMainEndRateUsUsed)
						{
							return true;
						} else {
							gameRecord.firstMainEndRateUsUsed = true;
							return false;
						}						
					}else{
						return false;
					}
				}
			}
		}

		/// <summary>
		/// 每日任务是否已经完成
		/// </summary>
		/// <value><c>true</c> if is daily finish; otherwise, <c>false</c>.</value>
		public bool isDailyFinish{
			get {
				// The task counts as finished once the next-daily time has passed. Exactly zero
				// remaining also counts as finished.
				if (dailyRemaining.TotalSeconds > 0D) {
					return false;
				} else {
					return true;
				}
			}
		}

		/// <summary>
		/// 每日任务剩余时间
		/// </summary>
		/// <value>The daily remaining.</value>
		public TimeSpan dailyRemaining {
			get {
				// Uses local time. A negative span means the next-daily time is already past.
				return gameRecord.nextDailyTime - DateTime.Now;
			}
		}

		/// <summary>
		/// 设置每日任务
		/// </summary>
		public void SetNextDailyTime(){
			// For example, giftTime 24 puts the next daily task one day ahead. It also clears the
			// invitation flag so the invitation can show again.
			gameRecord.nextDailyTime = DateTime.Now.AddHours (gameData.giftTime);
			gameRecord.dailyInvitationShowed = false;
		}

		/// <summary>
		/// 获取是否需要解锁
		/// </summary>
		/// <returns><c>true</c>, if prodect is locked was gotten, <c>false</c> otherwise.</returns>
		/// <param name="pId">P identifier.</param>
		public bool GetProdectIsLocked(GameProductId pId){
			// FashionShow is free while the daily timer has run out. Every other case is locked
			// unless the inventory holds the product's bundle id.
			if (pId == GameProductId.FashionShow && isDailyFinish) {
				return false;
			} else {
				return !inventoryStateModel.HasItem (gameData.GetProductBundleIdentifier (pId));
			}
		}

		/// <summary>
		/// 获取是否为付费场景
		/// </summary>
		/// <returns><c>true</c>, if scene is locked was gotten, <c>false</c> otherwise.</returns>
		/// <param name="pId">P identifier.</param>
		public bool GetSceneIsLocked(GameSceneId pId){
			bool temp = false;
			switch (pId) {
				case GameSceneId.TShow:
				temp = GetProdectIsLocked(GameProductId.FashionShow);
				break;
				
			case GameSceneId.Haute:
				temp = GetProdectIsLocked(GameProductId.HauteCouture);
				break;
				
			case GameSceneId.PhotoStudio:
				temp = GetProdectIsLocked(GameProductId.Photo);
				break;
				
			case GameSceneId.Spa:
				temp = GetProdectIsLocked(GameProductId.Spa);
				break;
				
			// Scenes with no paid product are never locked.
			default:
				temp = false;
				break;
			}
			return temp;
		}

		/// <summary>
		/// 当前场景是否加锁
		/// </summary>
		/// <value><c>true</c> if get current scene lock; otherwise, <c>false</c>.</value>
		public bool getCurSceneLock{
			get {
				return GetSceneIsLocked (gameData.currentSceneId);
			}
		}
	}
}
