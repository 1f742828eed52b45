/*
 * Runs the makeup scene around the shared main character. On register it starts the room music,
 * shows the loading state and places the camera. It then hooks the drag, category and
 * category-finished signals, resets the makeup score and starts InitCharacter. InitCharacter waits
 * until the character's clothes are ready, applies skin color, hides glasses and ends the loading
 * state. While the scene is up, Update plays idle animations and drags rotate the character. On
 * unregister the character's scale, glasses and active state are put back and the listeners are
 * removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace TabTale.Zenmenia
{
	
	public class GameMakeupSceneManager : GameView
	{
		
		[Inject]
		public GamePlayerDressController dressController{get;set;}

		[Inject]
		public GameMainController mainController{get;set;}

		[Inject]
		public DragGestureSignal dragGestureSignal{get;set;}

		[Inject]
		public CreateUICategorySignal createUICategorySignal{get;set;}

		[Inject]
		public CreateUICategoryItemsSignal createUICategoryItemsSignal{get;set;}

		[Inject]
		public GameData gameData{get;set;}

		[Inject]
		public RequestPlayAnimSignal requestAnimSignal{get;set;}

		[Inject]
		public GameDesignSkinColorByTextureSignal designSkinColorSignal{get;set;}

		[Inject]
		public GameDelayLoadLevelSignal delayLoadLevelSignal{get;set;}

		[Inject]
		public ShowOrHideToolTipSignal showToolTipSignal{get;set;}

		[Inject]
		public SpaCategoryOverSignal categoryOverSignal{get;set;}

		[Inject]
		public GameRecordStateModel recordStateModel{get;set;}

		[Inject]
		public SoundManager soundManager{get;set;}

		[Inject]
		public GamePluginManager pluginManager{get;set;}

		[Inject]
		public RequestRefreshButtonRvSignal refreshRvSignal{get;set;}

        protected override void OnRegister ()
		{
			base.OnRegister ();

			// The music layer is stopped first so that the room music loops on its own.
			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);

			// true starts the loading delay; InitCharacter dispatches false once the character is
			// ready.
			delayLoadLevelSignal.Dispatch(true);

			mMainCamera = Camera.main;
			mMainCamera.transform.localPosition = new Vector3(-0.003f, 0.058f, 0.022f);
			mMainCamera.transform.localEulerAngles = new Vector3(5f, 180f, 0f);
			mMainCamera.transform.localScale = Vector3.one;
			dragGestureSignal.AddListener(ProcessDragGesture);

			createUICategoryItemsSignal.AddListener(OnUICategoryItemsCreateEvent);
			categoryOverSignal.AddListener(CategoryOverEvent);
			createUICategorySignal.Dispatch(GameSceneId.MakeUp);

			gameData.MakeUpScore = 0;
			// The score and the finished-category list start fresh on each entry, so categories
			// finished on an earlier visit do not count again.
			gameData.listMakeupOverCategory = new List<AssetCategoryType>();

			GameObject obj = GameObject.Find ("Button_Next_Spa");
			if (obj != null) {
				// On the first visit only the TShow next button is shown; on later visits only the
				// Spa one. A button missing from the scene is skipped. OnUnRegister records the
				// first visit as over.
				obj.SetActive (!recordStateModel.firstEnterScene (GameSceneId.MakeUp));
			}

			obj = GameObject.Find ("Button_Next_TShow");
			if (obj != null) {
				obj.SetActive (recordStateModel.firstEnterScene (GameSceneId.MakeUp));
			}

			StartCoroutine(InitCharacter());
			curSceneId = gameData.currentSceneId;
			// A locked scene reports timing with the lock flag set. The coroutine is started by
			// name so that OnUnRegister can stop it by name.
			if(mainController.getCurSceneLock)
			{
				pluginManager.StartCurSceneDurationFlurry (curSceneId,true);
				StartCoroutine ("waitSceneUnlock");
			}else {
				pluginManager.StartCurSceneDurationFlurry (curSceneId,false);
			}
		}

		IEnumerator waitSceneUnlock(){
			// Checks once per frame until the scene unlocks, then reports the change once.
			while (mainController.getCurSceneLock) {
				yield return new WaitForEndOfFrame();
			}

			pluginManager.ChangeCurSceneDurationFlurry(curSceneId);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		protected override void OnUnRegister ()
		{
			mMainCamera = null;
			mCharacterTrans = null;

			// Detaches the makeup animator controller from the shared character.
			characterAnimator.runtimeAnimatorController = null;
			targetAnimController = null;

			// Restores the scale saved in InitCharacter, shows the glasses again and restores the
			// character's earlier active state.
			if (dressController.mCharacterTrans != null) {

				dressController.mCharacterTrans.localScale = mOrignCharacteLocalScale;

				HideTargetSkinnedMeshRenders(false);

				dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
			}

			recordStateModel.SetFirstEnteredScene(GameSceneId.MakeUp, false);
			gameData.listTipCategoryDatas.Clear ();

			categoryOverSignal.RemoveListener(CategoryOverEvent);
			dragGestureSignal.RemoveListener(ProcessDragGesture);
			createUICategoryItemsSignal.RemoveListener(OnUICategoryItemsCreateEvent);

			gameData.lastSceneUICategoryData = null;

			// The same lock test as in OnRegister picks the end-report flag. waitSceneUnlock only
			// runs while the scene is locked.
			if (mainController.getCurSceneLock) {
				this.StopCoroutine ("waitSceneUnlock");
				pluginManager.EndCurSceneDurationFlurry(curSceneId,true);
			} else {
				pluginManager.EndCurSceneDurationFlurry(curSceneId,false);
			}

			base.OnUnRegister ();
		}
		
		public RuntimeAnimatorController targetAnimController;

		void OnUICategoryItemsCreateEvent(CocoUICategoryData pTargetData){
			LeanTween.moveLocal(mMainCamera.gameObject, pTargetData.cameraPos, 0.3f).setEase(LeanTweenType.easeOutQuad);

			// Only the first asset type of the category is used for tips and drags.
			curCategoryType = pTargetData.assetCategoryTypes[0];

			if(characterController != null){
				characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
			}			

			switch(curCategoryType){
			case AssetCategoryType.Makeup_Eyeline:
			case AssetCategoryType.Makeup_EyeShadow:
			case AssetCategoryType.Makeup_Lipstick:
			case AssetCategoryType.Makeup_Lipgloss:
			case AssetCategoryType.Makeup_Cheek:	

				// Each face-makeup tip shows once per visit: a drag start adds the type to the
				// list, and OnUnRegister clears it. While the tip shows, isTipShow pauses idle
				// animation and the character closes its eyes.
				if(!gameData.listTipCategoryDatas.Contains(curCategoryType)){
					showToolTipSignal.Dispatch(curCategoryType, true);					
					gameData.isTipShow = true;
					requestAnimSignal.Dispatch(characterController.selfCharacterName, AnimEventType.ToCloseEyeAnimState);
				}
				break;

			default:
				showToolTipSignal.Dispatch(curCategoryType, false);
				gameData.isTipShow = false;
				break;
			}
		}
		
		void Update(){
			if(characterAnimator == null){
				return;
			}

			if(gameData.isTipShow){
				return;
			}

			// While the character is in the recorded idle state, every 1 to 3 s there is a 40%
			// chance of playing animation 2. The first timer tick after returning to idle skips
			// the roll. When the state changes away from idle, ExitState is sent once.
			if(characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == recordAnimIndex){
				if(animDuration < Time.time){
					animDuration = Time.time + UnityEngine.Random.Range(1F, 3F);
					if(animChanged){
						animChanged = false;
					}else if(UnityEngine.Random.value < 0.4F){
						requestAnimSignal.Dispatch(characterController.selfCharacterName, 2);
					}
				}
			}else if(!animChanged){
				animChanged = true;
				requestAnimSignal.Dispatch(characterController.selfCharacterName, AnimEventType.ExitState);
			}

			// The keys below work only in the macOS editor.
			if(Application.platform != RuntimePlatform.OSXEditor){
				return;
			}

			if(Input.GetKeyDown(KeyCode.W)){
				Debug.LogWarning("xxx " +characterController.IsProcessCloth);
			}

			if(Input.GetKeyDown(KeyCode.E)){
				StartCoroutine(InitCharacter());
			}
		}

		#region TShow Related
		void InitMakeupCategories(){
		}
		#endregion
		
		void ProcessDragGesture(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				// The UI check is taken at drag start, so a drag that begins on UI never rotates
				// the character.
				isUGUITouched = mainController.IsUGUITouched;
				if (!isUGUITouched) {

					gameData.isTipShow = false;
					showToolTipSignal.Dispatch(AssetCategoryType.None, false);

					// Dragging on the scene dismisses the tip and marks this category's tip as
					// seen.
					if(!gameData.listTipCategoryDatas.Contains(curCategoryType)){
						gameData.listTipCategoryDatas.Add(curCategoryType);
					}
				}
				break;

			case ContinuousGesturePhase.Updated:
				if(!isUGUITouched && !dressController.mCurCharacterController.IsFacingCamera) {
					// Turns half a degree around y per unit of horizontal drag, opposite to the
					// drag: DeltaMove.x of 40 turns the character -20 degrees. Skipped while the
					// character faces the camera.
					mCharacterTrans.Rotate(0F, -pDragGesture.DeltaMove.x * 0.5F, 0F);
				}
				break;
				
			case ContinuousGesturePhase.Ended:
				isUGUITouched = false;
				break;
			}
		}

		GameCharacterController characterController;

		private Animator characterAnimator;

		Transform mCharacterTrans;
		Camera mMainCamera;
		SkinnedMeshRenderer[] mSkinnedMeshRenders;

		Vector3 mOrignCharacteLocalScale;

		IEnumerator InitCharacter(){
			
			characterController = dressController.CreateMainCharacter(true);
			mCharacterTrans = characterController.mCharacterTrans;
			// This scale is restored in OnUnRegister.
			mOrignCharacteLocalScale = mCharacterTrans.localScale;

			dressController.mCharacterRootTrans.localPosition = Vector3.zero;
			dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
			mCharacterTrans.localPosition = Vector3.zero;

			characterController.MakeCharacterFaceToCamera(mMainCamera.transform);			

			characterAnimator = mCharacterTrans.GetComponent<Animator>();
			characterAnimator.runtimeAnimatorController = targetAnimController;
			
			// Waits one frame at a time until the clothes are ready, so skin color and glasses
			// apply to the final meshes.
			while (!characterController.IsAllClothReady) {
				yield return new WaitForEndOfFrame();
			}

			if (dressController.mCharacterTrans != null) {

				characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
				dressController.mCharacterTrans.gameObject.SetActive(true);

				designSkinColorSignal.Dispatch(gameData.curRole, characterController);

				mSkinnedMeshRenders = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
			}

			HideTargetSkinnedMeshRenders(true);
			// The state reached after setup becomes the idle state that Update compares against.
			recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

			delayLoadLevelSignal.Dispatch(false);
		}		

		void HideTargetSkinnedMeshRenders(bool pStatus){

			for(int i=0; i< mSkinnedMeshRenders.Length; i++) {
				// Matches renderers whose name contains "glass". true hides them, false shows
				// them.
				if(mSkinnedMeshRenders[i] != null && mSkinnedMeshRenders[i].name.Contains("glass")){
					mSkinnedMeshRenders[i].gameObject.SetActive(!pStatus);
				}
			}
		}
		
		int recordAnimIndex;
		bool animChanged;
		float animDuration;
		bool characterActiveStatus;

		GameSceneId curSceneId;

		void CategoryOverEvent(AssetCategoryType pTargetCategory){
			// Each category scores once: 200 points, clamped to 0..1800. For example, a fourth new
			// category brings the score to 800, and nine categories reach the maximum.
			if(gameData.listMakeupOverCategory.Contains(pTargetCategory)){
				return;
			}

			gameData.listMakeupOverCategory.Add(pTargetCategory);

			gameData.MakeUpScore += 200;

			gameData.MakeUpScore = Mathf.Clamp(gameData.MakeUpScore, 0, 1800);

			Debug.LogWarning(pTargetCategory + " == "+gameData.MakeUpScore);
		}

		bool showTips;

		AssetCategoryType curCategoryType;

		bool isUGUITouched;

		private void OnApplicationPause(bool paused){
			if(!paused){
				// Resuming from a pause requests a refresh of the Rv buttons.
				refreshRvSignal.Dispatch();
			}
		}
	}
}
