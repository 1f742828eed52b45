/*
 * Runs the main map scene. It plays a camera animation when arriving from another scene and
 * another when leaving for one, and it turns taps on map items into scene loads or the store
 * popup. It pans and zooms the camera from drag and pinch gestures, and it orders the rate-us
 * popup and the phone messages. The mPlayStatus property is the shared state that gates all input.
 * OnRegister ensures the character exists; character creation leads to the load-finished signal,
 * which starts the arrival animation. StartSceneAnim then ends in Play or in a popup state, and
 * the popup close handlers return to Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using strange.extensions.signal.impl;


namespace TabTale.Zenmenia
{

	/// <summary>
	/// Links a scene id to the animated object whose "end" clip plays when arriving from that scene
	/// and whose "start" clip plays when leaving for it; while it plays, Update holds the camera at
	/// animPos looking at animTarget.
	/// </summary>
	[System.Serializable]
	public class MapAnimData{
		public GameSceneId sceneId;
		public GameObject animGo;
		public Transform animPos;
		public Transform animTarget;
	}

	[System.Serializable]
	public class Map3DUI{
		public GameObject text;
		public GameObject background;
	}

	public class GameMapSceneManager : GameView {

		[Inject]
		public StorePopupCloseSignal	storePopupCloseSignal{ get; set;}
		[Inject]
		public TapGestureSignal 		tapGestureSignal{get;set;}
		[Inject]//main role scene
		public GamePlayerDressController 		dressController{get;set;}
		[Inject]//normal store page
		public GameShowNormalStoreSignal 		showNormalStoreSignal{get;set;}
		[Inject]
		public GameDelayLoadLevelSignal			gameDelayLoadLevelSignal{get;set;}
		[Inject]
		public GameRoleSignal					gameRoleSignal{get;set;}
		[Inject]
		public GameData							gameData{get;set;}
		[Inject]
		public GameDesignCharacterFinishedSignal  createCharacterFinishedSignal{get;set;}
		[Inject]
		public GameMainController				gameMainController{get;set;}
		[Inject]
		public GameLoadLevelFinishedSignal		loadLevelFishedSignal{get;set;}
		[Inject]//gesture
		public DragGestureSignal		dragGestureSignal{get;set;}
		[Inject]
		public PinchGestureSignal		pinchGestureSignal{get;set;}
		[Inject]
		public GameMainController				mainCtrl{get;set;}
		[Inject]
		public ForbidButtonUITouchSignal		forbidUITouchSignal{get;set;}

		[Inject]
		public GameShowRateUsSignal             rateUsSignal{get;set;}            
		[Inject]
		public RateUsCloseSignal 				rateUsClosesignal{get;set;}


		[Inject]
		public GamePhoneMessageDestorySignal	msgDestorySignal{get;set;}
		[Inject]
		public GamePhoneMessageSignal			msgShowSignal{get;set;}
		[Inject]
		public GameRecordStateModel				gameRecord{get;set;}
		[Inject]
		public SoundManager				soundManager{get;set;}
		[Inject]
		public GamePluginManager pluginMgr{ get; set; }


		/// <summary>
		/// Searched in order by PlayStartSceneAnim and PlayEndSceneAnim; each animGo needs an
		/// Animation component or GetComponent returns null and Play throws.
		/// </summary>
		public MapAnimData[] animData;

		/// <summary>
		/// Captured when a drag or pinch starts, so a gesture that began over UI moves nothing for
		/// its whole length; it is reset on Ended.
		/// </summary>
		private bool isUGUITouched = false;

		private Camera mMainCamera;
		private bool mLockTransStatus=false;
		public Map3DUI[] danceTagUI;
		public UIMessageButtonView msgBtnView;


		private MapSceneStatus _PlayStatus;
		private float _DelayPlayTime = 0;
		private MapSceneStatus mPlayStatus {
			get { return _PlayStatus; }
			// Every assignment, even of the same value, resets idleTime. Entering Play lets
			// message updates through and releases the UI touch block; any other status blocks the
			// UI button layer.
			set {
				this._PlayStatus = value;
				if (_PlayStatus == MapSceneStatus.Play) {
					// Counted down in Update; ProcessTapGesture ignores taps until it reaches
					// zero, so for about 0.3 s after returning to Play no map item can be tapped.
					_DelayPlayTime = 0.3f;

					msgBtnView.canUpdateMsg = true;
					forbidUITouchSignal.Dispatch (ButtonLayerType.None);
				} else {
					msgBtnView.canUpdateMsg = false;
					forbidUITouchSignal.Dispatch (ButtonLayerType.UI);
				}
				idleTime = 0;
			}
		}

		/// <summary>
		/// Kept from registration so the duration end call in OnUnRegister reports the same scene
		/// that the start call did.
		/// </summary>
		private GameSceneId mCurSceneId;
		protected override void OnRegister ()
		{
			base.OnRegister ();

			soundManager.StopSoundLayer (SoundLayer.Music);
			soundManager.PlaySound (CustomSoundMapping.Map.MapBgMusic, SoundLayer.Music, true);

			dragGestureSignal.AddListener (ProcessDragGesture);
			pinchGestureSignal.AddListener (ProcessPinchGesture);
			tapGestureSignal.AddListener (ProcessTapGesture);
			loadLevelFishedSignal.AddListener (OnSceneLoadFinished);
			createCharacterFinishedSignal.AddListener (OnCharacterCreateFinished);
			rateUsClosesignal.AddListener (OnRateUsClosed);
			msgDestorySignal.AddListener (OnPhoneMsgClosed);
			storePopupCloseSignal.AddListener (storePopupClose);
			msgShowSignal.AddListener (OnPhoneMsgShow);

			// Set true here and back to false in OnCharacterCreateFinished, so it brackets the
			// character setup.
			gameDelayLoadLevelSignal.Dispatch (true);

			// An existing character root skips creation, and the finished handler runs at once;
			// otherwise the character is created first and the role signal is sent.
			if (dressController.mCharacterRootTrans != null) {
				createCharacterFinishedSignal.Dispatch ();
			} else {
				dressController.CreateMainCharacter (false);
				gameRoleSignal.Dispatch (gameData.curRole, dressController.mCurCharacterController,true);
			}

			mIsDragCameraToMove = true;

			mCurSceneId = gameData.currentSceneId;
			// The coroutine is started by its name string so that OnUnRegister can stop it with
			// StopCoroutine using the same name.
			if (gameMainController.getCurSceneLock) {
				pluginMgr.StartCurSceneDurationFlurry (mCurSceneId, true);
				StartCoroutine ("waitSceneUnlock");
			} else {
				pluginMgr.StartCurSceneDurationFlurry (mCurSceneId, false);
			}
		}

		/// <summary>
		/// Checks the lock once per frame and reports the change once it clears, then ends.
		/// </summary>
		IEnumerator waitSceneUnlock(){
			while (gameMainController.getCurSceneLock) {
				yield return new WaitForEndOfFrame ();
			}
			pluginMgr.ChangeCurSceneDurationFlurry (mCurSceneId);
		}

		protected override void OnUnRegister ()
		{
			dragGestureSignal.RemoveListener (ProcessDragGesture);
			pinchGestureSignal.RemoveListener (ProcessPinchGesture);
			tapGestureSignal.RemoveListener (ProcessTapGesture);
			loadLevelFishedSignal.RemoveListener (OnSceneLoadFinished);
			createCharacterFinishedSignal.RemoveListener (OnCharacterCreateFinished);
			rateUsClosesignal.RemoveListener (OnRateUsClosed);
			msgDestorySignal.RemoveListener (OnPhoneMsgClosed);
			storePopupCloseSignal.RemoveListener (storePopupClose);
			msgShowSignal.RemoveListener (OnPhoneMsgShow);

			// Shows the characters again that OnCharacterCreateFinished hid while the map was
			// active.
			dressController.ShowOrHideCharacters (true);

			mIsDragCameraToMove = false;

			// While the lock is still set, the polling coroutine may still be running, so it is
			// stopped before the duration is closed.
			if (gameMainController.getCurSceneLock) {
				StopCoroutine("waitSceneUnlock");
				pluginMgr.EndCurSceneDurationFlurry (mCurSceneId, true);
			} else {
				pluginMgr.EndCurSceneDurationFlurry (mCurSceneId, false);
			}

			base.OnUnRegister ();
		}

		protected override void Start ()
		{
			base.Start ();
			mMainCamera = Camera.main;
			// Starting every tag at zero scale lets ShowLockGo tween it in from nothing.
			if (danceTagUI != null) {
				for (int index = 0; index < danceTagUI.Length; index++) {
					danceTagUI [index].text.transform.localScale = Vector3.zero;
					danceTagUI [index].background.transform.localScale = Vector3.zero;
				}
			}
			msgBtnView.canUpdateMsg = false;
		}

		private MapAnimData mCurMapAnimData;
		private float idleTime;
		void Update () {
			switch (mPlayStatus) {
			case MapSceneStatus.PlayAnim:
				// During an animation the camera follows the animated transform each frame and
				// ignores the drag target.
				mMainCamera.transform.position = mCurMapAnimData.animPos.position;
				mMainCamera.transform.LookAt (mCurMapAnimData.animTarget.transform);

				break;
			case MapSceneStatus.Play:

				if (mIsDragCameraToMove) {
					Vector3 transdest = new Vector3 (mLerpPosX,mLerpPosY,mLerpPosZ);
					// With speed 10 at 60 fps the factor is about 0.167, so each frame closes a
					// sixth of the remaining gap to the target.
					mMainCamera.transform.localPosition = Vector3.Lerp (mMainCamera.transform.localPosition,transdest, Time.deltaTime * mCameraLerpSpeed);
				}


				// Idle time only grows while no message is pending and stops at 10 s; at that
				// point the idle message is queued, or the daily invitation if it was never shown
				// and TShow is still locked.
				if(gameData.hasMsg == false && idleTime<10){
					idleTime += Time.deltaTime;
				}

				if(idleTime>=10 ){
					gameData.curMsg = PhoneMsgType.Idle;
					if (gameRecord.dailyInvitationShowed == false && mainCtrl.GetSceneIsLocked (GameSceneId.TShow)) {
						gameData.curMsg = PhoneMsgType.DailyInviation;
					}
				}

				break;
			default:
				break;
			}

			// Counts down in every status, not only Play.
			if (_DelayPlayTime > 0) {
				_DelayPlayTime -= Time.deltaTime;
			}
		}

		IEnumerator SwitchScene(GameLoadLevelModelView pView)
		{
			PlayEndSceneAnim (pView);

			// Polls until EndSceneAnim sets ChangeLevle, so the level loads only after the leaving
			// animation has finished.
			while (mPlayStatus != MapSceneStatus.ChangeLevle) {
				yield return new WaitForEndOfFrame ();
			}

			pView.LoadLevel ();
		}

		void OnCharacterCreateFinished (){
			gameDelayLoadLevelSignal.Dispatch (false);

			dressController.ShowOrHideCharacters (false);

			// When the previous scene was the map itself, the load-finished signal is sent here,
			// which starts the arrival animation through OnSceneLoadFinished.
			if (gameData.lastSceneId == GameSceneId.MainMapScene)
			{
				loadLevelFishedSignal.Dispatch ();
			}
		}

		/// <summary>
		/// True if the Animation of any entry is playing; like the lookups above, it needs an
		/// Animation on every animGo.
		/// </summary>
		private bool isPlayingAnim {
			get { 
				for (int i = 0; i < animData.Length; i++) {
					if (animData [i].animGo.GetComponent<Animation> ().isPlaying) {
						return true;
					}
				}
				return false;
			}
		}

		void OnSceneLoadFinished ()
		{
			PlayStartSceneAnim ();
		}

		void PlayStartSceneAnim()
		{
			GameSceneId lastScene = gameData.lastSceneId;
			// Arriving from the map itself or from Home uses the CoverPage entry, so those cases
			// still get an animation.
			if (lastScene == GameSceneId.MainMapScene || lastScene == GameSceneId.Home) {
				lastScene = GameSceneId.CoverPage;
			}

			for (int i = 0; i < animData.Length; i++) {
				if (animData [i].sceneId == lastScene) {
					mPlayStatus = MapSceneStatus.PlayAnim;
					mCurMapAnimData = animData [i];
					// Runs on gameMainController, so the coroutine belongs to that component
					// rather than to this view.
					gameMainController.StartCoroutine (StartSceneAnim (animData [i].animGo.GetComponent<Animation> ()));
					break;
				}
			}
		}

		IEnumerator StartSceneAnim (Animation pAnim)
		{
			pAnim.Play ("end");
			while (pAnim.isPlaying) {
				yield return new WaitForEndOfFrame ();
			}

			//if first play the game
			ShowLockGo ();
			// Order of priority: rate-us first, then the first-play message, then the follow-up
			// FirstPlayNextTwo; with none of these the map becomes playable.
			if (mainCtrl.canShowRateus) {
				mPlayStatus = MapSceneStatus.ShowRateUs;

				gameData.ClearRateusLimitData();
				rateUsSignal.Dispatch ();
			}  else if (!gameRecord.firstMsgShowed) {
				mPlayStatus = MapSceneStatus.ShowPhoneMsg;
				gameData.curMsg = PhoneMsgType.FirstPlay;
				// The message is marked as shown before the 0.5 s wait, so it is shown only once.
				gameRecord.firstMsgShowed = true;
				yield return new WaitForSeconds (0.5f);
				msgShowSignal.Dispatch ();
			} else if (gameData.curMsg == PhoneMsgType.FirstPlayNextTwo) {
				mPlayStatus = MapSceneStatus.ShowPhoneMsg;
				yield return new WaitForSeconds (0.1f);
				msgShowSignal.Dispatch ();
			}  else {
				mPlayStatus = MapSceneStatus.Play;
			}
		}


		void PlayEndSceneAnim(GameLoadLevelModelView pView)
		{
			for (int i = 0; i < animData.Length; i++) {
				if (animData [i].sceneId == pView.bulidSceneId){
					mPlayStatus = MapSceneStatus.PlayAnim;
					mCurMapAnimData = animData [i];
					gameMainController.StartCoroutine (EndSceneAnim (animData [i].animGo.GetComponent<Animation> ()));
					break;
				}
			}
		}
		IEnumerator EndSceneAnim (Animation pAnim)
		{
			pAnim.Play ("start");

			// Called after PlayAnim has been set, so the hide check in Dance3DUIController lets
			// the tween run.
			HideLockGo ();
			while (pAnim.isPlaying) {
				yield return new WaitForEndOfFrame ();
			}

			// Lets SwitchScene go on to load the level.
			mPlayStatus = MapSceneStatus.ChangeLevle;
		}

		void OnRateUsClosed ()
		{
			mPlayStatus = MapSceneStatus.Play;
		}

		void OnPhoneMsgShow ()
		{
			mPlayStatus = MapSceneStatus.ShowPhoneMsg;
		}

		void OnPhoneMsgClosed (GameSceneId pSceneId,PhoneMsgType pMsgType)
		{
			mPlayStatus = MapSceneStatus.Play;
			// After FirstPlay the next message is shown after 0.1 s, and the method returns
			// without loading a scene. After FirstPlayNext, FirstPlayNextTwo is queued, and
			// StartSceneAnim shows it on the next arrival.
			if(pMsgType == PhoneMsgType.FirstPlay){
				StartCoroutine(StartFirstNextMsg());
				return;
			}else if(pMsgType == PhoneMsgType.FirstPlayNext){
				gameData.curMsg = PhoneMsgType.FirstPlayNextTwo;
			}

			if (pMsgType == PhoneMsgType.DailyInviation) {
				gameRecord.dailyInvitationShowed = true;
			}

			// A message linked to a scene other than the map loads that scene through the matching
			// item under "map_items", in the same way as a tap.
			if (pSceneId == GameSceneId.MainMapScene)
				return;

			GameObject mapRootObj = GameObject.Find("map_items");
			if (mapRootObj != null) {
				Transform mapRoot = mapRootObj.transform;
				GameLoadLevelModelView[] views = mapRoot.GetComponentsInChildren<GameLoadLevelModelView> ();
				for (int i = 0; i < views.Length; i++) {
					if (views [i].bulidSceneId == pSceneId) {
						StartCoroutine (SwitchScene(views [i]));
						break;
					}
				}
			}
		}


		IEnumerator  StartFirstNextMsg(){
			yield return new WaitForSeconds (.1f);

			gameData.curMsg =PhoneMsgType.FirstPlayNext;
			msgShowSignal.Dispatch();//appear
		}

		private void ShowLockGo ()
		{

			mainCtrl.StartCoroutine (Dance3DUIController (true,0));
		}

		private void HideLockGo ()
		{

			mainCtrl.StartCoroutine (Dance3DUIController (false,0));
		}

		/// <summary>
		/// With a delay of 0, the tags tween one after another, with a frame yielded between each.
		/// A show stops if an animation has started, and a hide stops if none is playing, so a
		/// coroutine begun for an earlier status quits.
		/// </summary>
		IEnumerator Dance3DUIController(bool pStatus,float pDelayTime){
			if (danceTagUI == null) {
				yield break;
			}
			yield return new WaitForSeconds (pDelayTime);
			int tLength = danceTagUI.Length;
			int index = 0;
			// Shown tags are stretched 1.5 times on x.
			Vector3 tTargetScale = pStatus?new Vector3 (1.5f,1,1):Vector3.zero;
			while (index<tLength) {
				if (danceTagUI == null) {
					yield break;
				}
				if (pStatus && mPlayStatus == MapSceneStatus.PlayAnim) {
					yield break;
				}
				if (!pStatus && mPlayStatus != MapSceneStatus.PlayAnim) {
					yield break;
				}
				GameObject tText = danceTagUI [index].text;
				if (tText != null) {
					// Each tween lasts 1 s with an elastic ease-out.
					LeanTween.scale (tText, tTargetScale, 1).setEase (LeanTweenType.easeOutElastic);
				} 
				GameObject tBackground = danceTagUI [index].background;
				if (tBackground != null) {
					LeanTween.scale (danceTagUI [index].background, tTargetScale, 1).setEase (LeanTweenType.easeOutElastic);
				} 
				yield return new WaitForSeconds (pDelayTime);
				index = index + 1;
			}
		}

		private void storePopupClose ()
		{
			mPlayStatus = MapSceneStatus.Play;
		}



		/// <summary>
		/// Target local position of the camera, which Update lerps toward; drag and pinch overwrite
		/// it.
		/// </summary>
		private float mLerpPosX = 0.01107824f;
		private float mLerpPosY = 0.5524555f;
		private float mLerpPosZ = 0.83312f;
		private float mCameraLerpSpeed = 10f;
		/// <summary>
		/// Pulls the target back into rest bounds that are narrower than the drag limits. If any
		/// axis was clamped, the lerp speed drops to 5 for a slower snap-back; for example, x at
		/// 0.15 becomes 0.1 at speed 5.
		/// </summary>
		private void SetSmoothBackCameraMove ()
		{
			bool isOver = false;
			if (mLerpPosX > 0.1f) {
				isOver = true;
				mLerpPosX = 0.1f;
			} else if (mLerpPosX < -0.1f) {
				isOver = true;
				mLerpPosX = -0.1f;
			}
			if (mLerpPosY > 0.65f) {
				isOver = true;
				mLerpPosY = 0.65f;
			} else if (mLerpPosY < 0.45f) {
				isOver = true;
				mLerpPosY = 0.45f;
			}
			if (mLerpPosZ > 0.9f) {
				isOver = true;
				mLerpPosZ = 0.9f;
			} else if (mLerpPosZ < 0.683f) {
				isOver = true;
				mLerpPosZ = 0.683f;
			}
			if (isOver) {
				mCameraLerpSpeed = 5;
			}
		}



		#region 玩家操作处理函数
		private void ProcessTapGesture (TapGesture pTapGesture)
		{		
			Debug.LogWarning("ProcessTapGesture ");

			// Taps are refused over UI, during the cooldown and outside Play.
			if (gameMainController.IsUGUITouched)
				return;

			if (_DelayPlayTime > 0)
				return;

			if (mPlayStatus != MapSceneStatus.Play)
				return;	

			Ray ray = mMainCamera.ScreenPointToRay (pTapGesture.Position);
			RaycastHit hit;
			// Casts up to 100 units, using the culling mask of the camera as the layer mask.
			if (Physics.Raycast (ray, out hit,100, mMainCamera.cullingMask)) {
				GameLoadLevelModelView view = hit.transform.gameObject.GetComponent<GameLoadLevelModelView> ();
				if (view == null)
					return;

				soundManager.PlaySound (new List<string> (){"1.03"}, SoundLayer.Main, false);

				AddMapSceneSwitchFlurry (view.bulidSceneId);

				// The store opens as a popup and sets ShowStore; storePopupClose returns the map
				// to Play.
				if (view.bulidSceneId == GameSceneId.Store) {
					mPlayStatus = MapSceneStatus.ShowStore;
					showNormalStoreSignal.Dispatch ();
				} else {
					StartCoroutine (SwitchScene (view));
				}
			}
		}

		private bool mIsDragCameraToMove = false;
		private void ProcessDragGesture(DragGesture pDragGesture)
		{
			if (mPlayStatus != MapSceneStatus.Play)
				return;

			switch (pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				isUGUITouched = mainCtrl.IsUGUITouched;
				mCameraLerpSpeed = 10f;
				break;
			case ContinuousGesturePhase.Updated:
				if (isUGUITouched == false) {
					
					// The offset is the drag delta times deltaTime times 0.03; for example, 100 px
					// at 0.016 s moves the target 0.048. Y is subtracted, so dragging up lowers
					// the camera.
					mLerpPosX = mMainCamera.transform.localPosition.x + pDragGesture.DeltaMove.x * Time.deltaTime * 0.03f;
					mLerpPosX = Mathf.Clamp (mLerpPosX, -0.15f,0.15f);
					mLerpPosY = mMainCamera.transform.localPosition.y - pDragGesture.DeltaMove.y * Time.deltaTime * 0.03f;
					mLerpPosY = Mathf.Clamp (mLerpPosY, 0.4f, 0.7f);
				}
				break;
			case ContinuousGesturePhase.Ended:
				isUGUITouched = false;
				SetSmoothBackCameraMove ();
				break;
			}
		}

		private void ProcessPinchGesture(PinchGesture pPinchGesture)
		{
			if (mPlayStatus != MapSceneStatus.Play)
				return;

			switch (pPinchGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				isUGUITouched = mainCtrl.IsUGUITouched;
				mCameraLerpSpeed = 10f;
				break;
			case ContinuousGesturePhase.Updated:
				if (isUGUITouched == false) {

					// One pinch delta moves Y and Z by the same amount, clamped to the same bounds
					// as SetSmoothBackCameraMove, so no snap-back is needed on Ended.
					mLerpPosY = mMainCamera.transform.localPosition.y - pPinchGesture.Delta * Time.deltaTime * 0.1f;
					mLerpPosY = Mathf.Clamp (mLerpPosY, 0.45f, 0.65f);
					mLerpPosZ = mMainCamera.transform.localPosition.z - pPinchGesture.Delta * Time.deltaTime * 0.1f;
					mLerpPosZ = Mathf.Clamp (mLerpPosZ, 0.683f, 0.9f);

				}
				break;
			case ContinuousGesturePhase.Ended:
				isUGUITouched = false;

				break;
			}
		}
		#endregion


		/// <summary>
		/// Maps a scene id to the name used in the event log; an id with no name logs an error
		/// instead of an event.
		/// </summary>
		public void AddMapSceneSwitchFlurry(GameSceneId pSceneId)
		{
			string _sceneName = string.Empty;
			switch (pSceneId) {
			case GameSceneId.CoverShoot:
				_sceneName = "Cover_Shoot";
				break;
			case GameSceneId.Dress:
				_sceneName = "Boutique";
				break;
			case GameSceneId.Haute:
				_sceneName = "Haute_Couture";
				break;
			case GameSceneId.Home:
				_sceneName = "Character_Selection";
				break;
			case GameSceneId.MakeUp:
				_sceneName = "Makeup";
				break;
			case GameSceneId.Mall:
				_sceneName = "Mall";
				break;
			case GameSceneId.PhotoStudio:
				_sceneName = "Photo_Booth";
				break;
			case GameSceneId.Spa:
				_sceneName = "SPA";
				break;
			case GameSceneId.Store:
				_sceneName = "Store";
				break;
			case GameSceneId.TShow:
				_sceneName = "Fashion_Show";
				break;
			default:
				break;
			}

			if (!string.IsNullOrEmpty (_sceneName)) {
				pluginMgr.LogEvent ("Scene_Entry_via_Map", "Scene", _sceneName);

			} else {
				Debug.LogError ("AddMapSceneSwitchFlurry error");
			}
		}

	}
}
