/*
 * Runs the spa scene on a separate character built just for it, while the main dressed character
 * is hidden. OnRegister positions the camera, requests the spa category UI, resets spa data and
 * score, raises the delayed-load signal and starts CreateCharacter. That coroutine dresses the spa
 * character, applies the current role's face and skin corrections, dispatches spa setup and
 * finally lowers the signal. Update plays random idle animations, drags either rotate the
 * character or move the object they hit, and each finished category tweens the category grid and
 * adds score once. OnUnRegister removes the listeners, cleans the makeup, restores the main
 * controller and deletes the spa character.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameSpaSceneManager : GameView
	{
		private Camera mMainCamera;
		private Transform mCharacterTrans;
		[Inject] public GamePlayerDressController dressController { get; set; }
		[Inject] public GameMainController mainController { get; set; }
		[Inject] public ItemConfigModel itemConfigModel { get; set; }
		
		[Inject]
		public DragGestureSignal dragGestureSignal { get; set; }
		/// <summary>
		/// Spa-only character created in CreateCharacter and removed by its selfCharacterName in
		/// OnUnRegister.
		/// </summary>
		private GameCharacterController characterController { get; set; }
		public RuntimeAnimatorController targetAnimController;
		private Animator characterAnimator;
		/// <summary>
		/// Hash of the animator state recorded after setup; Update treats it as the idle state.
		/// </summary>
		private int recordAnimIndex;
		/// <summary>
		/// Set when the animator has left the idle state, so the first check after it returns is
		/// skipped instead of starting another animation.
		/// </summary>
		private bool animChanged;
		/// <summary>
		/// Time.time at which the next idle check may run.
		/// </summary>
		private float animDuration;
		private bool characterActiveStatus;
		private bool initMakeupTargetCharacter;
		public GameObject categoryOverEffectPrefab;
		public GameObject targetCategoryGridObj;
		private GameSceneId mCurSceneId;

		[Inject]
		public CreateUICategorySignal createUICategorySignal { get; set; }
		[Inject]
		public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }
		[Inject]
		public CreateUICategoryItemsSignal createUICategoryItemsSignal { get; set; }
		[Inject]
		public GameSpaSetupSignal spaSetupSignal { get; set; }
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public GameMakeupController makeupController { get; set; }
		[Inject]
		public MoveModelByPosSignal moveModelSignal { get; set; }
		[Inject]
		public SpaCategoryOverSignal spaCategoryOverSignal { get; set; }
		[Inject]
		public CocoMakeupPaintKit makeupPaintKit { get; set; }
		[Inject]
		public RequestPlayAnimSignal requestAnimSignal { get; set; }
		[Inject]
		public GameDesignFaceliftSignal designFaceSignal { get; set; }
		[Inject]
		public GameDesignSkinColorByTextureSignal designSkinSingal { get; set; }


		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public GamePluginManager pluginManager { get; set; }
		protected override void OnRegister()
		{
			base.OnRegister();

			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);

			delayLoadLevelSignal.Dispatch(true);
			spaCategoryOverSignal.AddListener(CategoryOverEvent);
			createUICategoryItemsSignal.AddListener(OnUICategoryItemsCreateEvent);

			// The main character is hidden only if it exists, and its previous active state is
			// kept for OnUnRegister.
			if (dressController.mCharacterTrans != null)
			{
				characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
				dressController.mCharacterTrans.gameObject.SetActive(false);
			}
			mMainCamera = Camera.main;
			// Fixed local camera pose for this scene: turned 180 degrees about Y and pitched 5
			// degrees about X.
			mMainCamera.transform.localPosition = new Vector3(-0.001f, 0.0595f, 0.018f);
			mMainCamera.transform.localEulerAngles = new Vector3(5f, 180, 0f);
			mMainCamera.transform.localScale = Vector3.one;

			createUICategorySignal.Dispatch(GameSceneId.Spa);

			// Spa tool data and score are reset each time the scene registers; CategoryOverEvent
			// adds to the score.
			gameData.InitSpaToolsData();
			gameData.SPAScore = 0;

			dragGestureSignal.AddListener(ProcessDragGesture);


			StartCoroutine(CreateCharacter());

			mCurSceneId = gameData.currentSceneId;
			// A locked scene starts tracking in locked mode and polls for the unlock in a
			// coroutine started by name, so OnUnRegister can stop it by name.
			if(mainController.getCurSceneLock)
			{
				pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
				StartCoroutine("waitSceneUnlock");
			}
			else
			{
				pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
			}
		}
		IEnumerator<WaitForEndOfFrame> waitSceneUnlock()
		{
			while(mainController.getCurSceneLock)
			{
				yield return new WaitForEndOfFrame();
			}
			pluginManager.ChangeCurSceneDurationFlurry(mCurSceneId);
		}

		protected override void OnUnRegister()
		{
			// With the animator cleared, Update returns at its first check from here on.
			characterAnimator = null;
			targetAnimController = null;
			dragHitObj = null;
			categoryOverEffectPrefab = null;

			createUICategoryItemsSignal.RemoveListener(OnUICategoryItemsCreateEvent);
			spaCategoryOverSignal.RemoveListener(CategoryOverEvent);
			dragGestureSignal.RemoveListener(ProcessDragGesture);

			gameData.lastSceneUICategoryData = null;
			makeupController.Clean();

			// The current controller is switched back to the dress controller's main one before
			// the spa character is removed by name.
			dressController.mCurCharacterController = dressController.mCharacterController;
			dressController.RemoveCharacterController(characterController.selfCharacterName);

			if (dressController.mCharacterTrans != null)
			{
				dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
			}

			if(mainController.getCurSceneLock)
			{
				StopCoroutine("waitSceneUnlock");
				pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
			}
			else
			{
				pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
			}
			base.OnUnRegister();
		}

		void Update()
		{
			if (characterAnimator == null)
				return;

			if (gameData.isTipShow)
			{
				return;
			}

			// characters animation
			if (characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == recordAnimIndex)
			{
				if (animDuration < Time.time)
				{
					animDuration = Time.time + Random.Range(1f, 3f);
					if (animChanged)
					{
						animChanged = false;
					}
					else
					{
                        if (!gameData.spaDropItemInUse)
                        {
							if(Random.value < 0.4f)
							{
								requestAnimSignal.Dispatch(characterController.selfCharacterName, 2);
							}
                        }
					}
				}
			}
			else
			{
				// Leaving idle sends ExitState once and sets animChanged until the next idle
				// check.
				if (!animChanged)
				{
					animChanged = true;
					requestAnimSignal.Dispatch(characterController.selfCharacterName, AnimEventType.ExitState);
				}
			}

			// The rest runs only in the macOS editor, and not on a frame where the left mouse
			// button went down: E logs the design dress item tags for Ada and requests animation
			// 5, while W and R load a texture and set the makeup kit's step, canvas layer, brush,
			// mask and pattern at size 32.
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
				return;
			}
			if (Input.GetMouseButtonDown(0))
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.E))
			{
				var dressIds = gameData.GameDesignDressInfos(GameCharacterTypes.Ada);
				foreach (var itemId in dressIds)
				{
					var tagList  = itemConfigModel.GetAssetDataTags(itemId);
					foreach (string tag in tagList)
					{
						Debug.LogWarning(itemId + " --- " + tag);
					}
				}
				requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 5);
			}
			if (Input.GetKeyDown(KeyCode.W))
			{
				makeupPaintKit = makeupController.mMainMakeupKit;
				var pPimple1 = Resources.Load("Spa/pimple_002", typeof(Texture)) as Texture2D;
				var brush0 = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
				makeupPaintKit.IsEraseMode = false;
				makeupPaintKit.CurrentStepType = MakeupStepType.PimpleSwab;
				makeupPaintKit.SetCurrentCanvasLayer(101);
				makeupPaintKit.CurrentBrush = new CocoMakeupBrush(pPimple1);
				makeupPaintKit.CurrentPaintMask = new CocoMakeupMask(pPimple1);
				makeupPaintKit.CurrentPattern = new CocoMakeupPattern(pPimple1, CocoMakeupPattern.FillMode.BrushArea);
				makeupPaintKit.CurrentBrush.Size = 32f;
			}
			if (Input.GetKeyDown(KeyCode.R))
			{				
				makeupPaintKit = makeupController.mMainMakeupKit;
				var pPimple1 = Resources.Load("Spa/pimple_003", typeof(Texture)) as Texture2D;
				var brush0 = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;
				makeupPaintKit.IsEraseMode = false;
				makeupPaintKit.CurrentStepType = MakeupStepType.LipGloss;
				makeupPaintKit.SetCurrentCanvasLayer(105);
				makeupPaintKit.CurrentBrush = new CocoMakeupBrush(pPimple1);
				makeupPaintKit.CurrentPaintMask = new CocoMakeupMask(pPimple1);
				makeupPaintKit.CurrentPattern = new CocoMakeupPattern(pPimple1, CocoMakeupPattern.FillMode.BrushArea);
				makeupPaintKit.CurrentBrush.Size = 32f;
			}


		}

		void ProcessDragGesture(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase)
			{
				case ContinuousGesturePhase.Started:
					// The UI touch state is sampled once at drag start and governs the whole drag.
					isUGUITouched = mainController.IsUGUITouched;
					if (!isUGUITouched)
                    {
						dragHitObj = RayCastHitObj(pDragGesture.Position);
						// A drag that hits nothing or hits the character rotates the character; a
						// hit on any other object moves that object instead.
						isDragCharacter = dragHitObj == null || dragHitObj == mCharacterTrans.gameObject;
                    }
					break;
				case ContinuousGesturePhase.Updated:
					if (!isUGUITouched)
                    {
						if (isDragCharacter)
						{
							if (!characterController.IsFacingCamera && !gameData.spaDropItemInUse)
							{
								// Rotation is skipped while the character faces the camera or a
								// dropped item is in use; otherwise it turns half a degree per
								// pixel of horizontal movement.
								mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
							}
						}
						else
						{
							moveModelSignal.Dispatch(dragHitObj, pDragGesture.Position);
						}
                    }
					break;
				case ContinuousGesturePhase.Finished:
					if (!isDragCharacter)
					{
						// Ending a drag of another object sends Vector3.back in place of a screen
						// position.
						moveModelSignal.Dispatch(dragHitObj, Vector3.back);
					}
                    // The state is reset on every finish, so the next drag starts fresh.
                    isUGUITouched = false;
					dragHitObj = null;
					isDragCharacter = false;
					break;
			}
		}
		GameObject dragHitObj;
		bool isDragCharacter;
		bool isUGUITouched;
		GameObject RayCastHitObj(Vector3 pScreenPos)
        {
			Ray pRay = mMainCamera.ScreenPointToRay(pScreenPos);

			RaycastHit pRaycastHit;
			if (Physics.Raycast(pRay, out pRaycastHit))
			{
				// RaycastHit.transform is the transform of the attached Rigidbody if there is one
				// and of the collider otherwise, so the returned object can be a parent of the
				// collider that was hit.
				return pRaycastHit.transform.gameObject;
			}
			return null;
		}

		IEnumerator CreateCharacter()
		{
			characterController = dressController.CreateNewCharaterTrans("Stooge_0", DressPersonType.coco, 0);
			// Made the dress controller's current character while the scene is active;
			// OnUnRegister switches it back.
			dressController.mCurCharacterController = characterController;
			mCharacterTrans = characterController.transform;
			// Base body, head, eye makeup and towel are requested; the loop below waits until all
			// of them have loaded.
			characterController.RequestNewClothByDesign("model_basic_001_body_001", false);
			characterController.RequestNewClothByDesign("model_basic_001_head_001", false);
			characterController.RequestNewClothByDesign("model_makeup_001_eyecolor_001", false);
			characterController.RequestNewClothByDesign("model_makeup_001_eyebrow_001", false);
			characterController.RequestNewClothByDesign("model_makeup_001_eyelash_001", false);
			characterController.RequestNewClothByDesign("model_towel_001", false);
			characterController.MakeCharacterFaceToCamera(mMainCamera.transform, mCharacterTrans);
			characterAnimator = mCharacterTrans.GetComponent<Animator>();
			characterAnimator.runtimeAnimatorController = targetAnimController;

			// At least one frame passes before IsAllClothReady is polled.
			yield return new WaitForEndOfFrame();

			while (!characterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}
			CapsuleCollider pCollider = mCharacterTrans.GetComponent<CapsuleCollider>();
			if (pCollider != null)
			{
				// When present, the capsule collider that raycasts hit on the character gets a
				// radius of 0.008.
				pCollider.radius = 0.008f;
			}

			designFaceSignal.Dispatch(gameData.curRole, characterController);//修正脸型
			designSkinSingal.Dispatch(gameData.curRole, characterController);//修正皮肤

			spaSetupSignal.Dispatch(mCharacterTrans);
				
			// Recorded after setup, so Update compares against the state that is active at this
			// moment.
			recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

			// The load stays signalled for another half second before it is released.
			yield return new WaitForSeconds(0.5f);

			delayLoadLevelSignal.Dispatch(false);
		}
		void CategoryOverEvent(AssetCategoryType pTargetCategoryType)
		{
			GameObject pOverEffect = Instantiate(categoryOverEffectPrefab);
			List<AssetCategoryType> tSpecialCategoryType = new List<AssetCategoryType>();
			float tScale = 1;
			// Cleanser, mask, nose strip, pimple and pimple swab give a scale of -1, so the grid
			// tweens to local Y -176 instead of 176 over 0.2 seconds.
			switch (pTargetCategoryType)
			{
				case AssetCategoryType.Spa_Cleanser:
				case AssetCategoryType.Spa_Mask:
				case AssetCategoryType.Spa_Nosestrip:
					tScale = -1;
					break;
				case AssetCategoryType.Spa_Pimple:
					tScale = -1;
					// Pimple and pimple swab mark each other complete, so finishing either one
					// counts for both.
					tSpecialCategoryType.Add(AssetCategoryType.Spa_PimpleSwab);
					break;
				case AssetCategoryType.Spa_PimpleSwab:
					tScale = -1;
					tSpecialCategoryType.Add(AssetCategoryType.Spa_Pimple);
					break;
			}
			LeanTween.moveLocalY(targetCategoryGridObj, 176 * tScale, 0.2f).setEase(LeanTweenType.easeOutQuad);
			//特殊处理暗疮与挤压棉
			if (gameData.listSpaOverCategory.Contains(pTargetCategoryType))
			{
				return;
			}
			// The effect and the grid tween run on every call, but completion and score are
			// recorded only the first time a category finishes.
			foreach ( var tCategoryType in tSpecialCategoryType)
			{
				gameData.listSpaOverCategory.Add(tCategoryType);
			}
			// Each new category adds 300, capped at 2400: a score of 2100 becomes 2400, and 2400
			// stays 2400.
			gameData.SPAScore += 300;
			gameData.SPAScore = Mathf.Clamp(gameData.SPAScore, 0, 2400);
			gameData.listSpaOverCategory.Add(pTargetCategoryType);
		}
		void OnUICategoryItemsCreateEvent(CocoUICategoryData pTargetData)
		{
		}
	}
}
