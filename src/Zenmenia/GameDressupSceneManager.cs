/*
 * Runs the dress-up scene: camera placement, character display and touch controls around the
 * dress-up category UI. Start puts the camera at a far point and derives the zoom line toward a
 * close point. It then starts InitCharacter, which builds and enlarges the character, waits until
 * all clothes are ready, parents the scene background under the character root and releases the
 * level-load delay. OnRegister starts the music, holds the level load, asks for the dress-up
 * categories and subscribes to tap, drag, pinch and category-items signals. Taps pick a category
 * by raycasting baked clothing meshes, drags rotate or raise the character, and pinches slide the
 * camera along the zoom line. Update occasionally requests idle animations once posing starts.
 * OnUnRegister saves the clothes and score and undoes the transform changes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using TabTale;
using strange.extensions.context.api;
using strange.extensions.injector.impl;
using strange.extensions.context.impl;
using strange.extensions.injector;

namespace TabTale.Zenmenia
{
    public class GameDressupSceneManager : GameView {
        /// <summary>
        /// Scene id used to request the categories and for the first-entry record in InitCharacter.
        /// </summary>
        public GameSceneId mSceneId = GameSceneId.Dress;

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }


        [Inject]
        public PinchGestureSignal pinchGestureSignal { get; set; }

        [Inject]
        public TapGestureSignal tapGestureSignal { get; set; }


        [Inject]
        public GameMainController mainController { get; set; }


        [Inject]
        public CreateUICategorySignal createDressupCategorySignal { get; set; }

        [Inject]
        public CreateUICategoryItemsSignal createDressupItemsSignal { get; set; }

        [Inject]
        public CocoUICategoryData dressCategoryData { get; set; }


        [Inject]
        public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }

        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }

        private Camera mMainCamera;

        private Transform mSceneRootTrans;

        private bool mIsDragRotating = false;

        private Vector3 mHitPointPos;

        private Vector3 mHitPointOffset;


        private Transform mCharacterTrans;

        private Transform mBgTextureTrans;

        private GameCharacterController characterController;

        /// <summary>
        /// Set in Start; the pinch clamps and the drag height limits are derived from this far
        /// point and the close point.
        /// </summary>
        private Vector3 mCameraFarPos;

        private Vector3 mCameraMoveDir;

        private float mCameraPosOffSet;

        private float mYLimitUp;

        private float mYLimitDown;

        /// <summary>
        /// The character's scale before InitCharacter enlarges it tenfold; OnUnRegister restores
        /// it.
        /// </summary>
        private Vector3 mRecordScale;

        private bool isUGUITouched = false;

        private Animator characterAnimator;
        public RuntimeAnimatorController targetAnimatorController;
        /// <summary>
        /// Hash of the animator state right after the controller is assigned; Update treats that
        /// state as idle.
        /// </summary>
        private int recordAnimIndex;
        private bool animChanged;

        private bool startPlayPose;
        private float animDuration;

        private GameSceneId mCurSceneId;

        protected override void Start() {
            base.Start();

            // Far point (-0.18, 0.56, 1.25) and close point (-0.05, 0.56, 0.4) give mCameraMoveDir
            // (-0.13, 0, 0.85) and mCameraPosOffSet 0.85.
            mCameraFarPos = new Vector3(-0.18f, 0.56f, 1.25f);

            mMainCamera = Camera.main;
            mMainCamera.transform.localPosition = mCameraFarPos;
            mMainCamera.transform.localEulerAngles = new Vector3(10f, 180f, 0);
            mMainCamera.transform.localScale = Vector3.one;

            Vector3 tCameraClosePos = new Vector3(-0.05f, 0.56f, 0.4f);
            mCameraMoveDir = mCameraFarPos - tCameraClosePos;
            mCameraPosOffSet = mCameraFarPos.z - tCameraClosePos.z;

            // The scene must contain this object, or reading transform on the null result throws.
            mBgTextureTrans = GameObject.Find("Canvas_SceneBg_Texture").transform;

            StartCoroutine(InitCharacter());
        }

        /// <summary>
        /// Does nothing until InitCharacter sets startPlayPose, since characterAnimator and
        /// characterController are assigned there.
        /// </summary>
        void Update() {
            if (!startPlayPose)
                return;

            if (characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == recordAnimIndex)
            {
                // In the idle state a check runs whenever animDuration has passed, and schedules
                // the next one 1 to 3 seconds later. For example, at Time.time 10 the next check
                // falls between 11 and 13.
                if (animDuration < Time.time)
                {
                    animDuration = Time.time + UnityEngine.Random.Range(1f, 3f);

                    // The first check after returning to idle only clears the flag. Later checks
                    // request animation 0 with a 40% chance.
                    if (animChanged)
                    {
                        animChanged = false;
                    }

                    else if (UnityEngine.Random.value < 0.4f)
                    {
                        requestAnimSignal.Dispatch(characterController.selfCharacterName, 0);
                    }
                }
            }

            else if (!animChanged)
            {
                // On leaving idle, ExitState is dispatched only once, because animChanged stays
                // set until a check back in idle clears it.
                animChanged = true;
                requestAnimSignal.Dispatch(characterController.selfCharacterName, AnimEventType.ExitState);
            }
        }

        protected override void OnRegister() {
            base.OnRegister();

            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);

            // Holds the level load until InitCharacter dispatches false once every cloth is ready.
            delayLoadLevelSignal.Dispatch(true);
            InitDressupCategories();

            tapGestureSignal.AddListener(ProcessTapGesture);
            dragGestureSignal.AddListener(ProcessDragGesture);
            pinchGestureSignal.AddListener(ProcessPinchGesture);

            createDressupItemsSignal.AddListener(OnDressupItemsCreateEvent);

            mCurSceneId = gameData.currentSceneId;
            if (mainController.getCurSceneLock)
            {
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
                StartCoroutine("waitSceneUnlock");
            }
            else {
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }
        }

        IEnumerator waitSceneUnlock()
        {
            while (mainController.getCurSceneLock)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry(mCurSceneId);
        }

        protected override void OnUnRegister() {
            // Needs characterController from InitCharacter; the clothes record and score are saved
            // before the listeners are removed.
            characterController.SaveClothRecord();
            gameData.DressUpScore = characterController.GetDressScore();
            Debug.LogWarning("Dressup score " + gameData.DressUpScore);

            tapGestureSignal.RemoveListener(ProcessTapGesture);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
            pinchGestureSignal.RemoveListener(ProcessPinchGesture);
            createDressupItemsSignal.RemoveListener(OnDressupItemsCreateEvent);

            // Undoes this scene's changes: the root goes back to the origin and the character gets
            // its recorded scale.
            mSceneRootTrans.localPosition = Vector3.zero;
            mCharacterTrans.localScale = mRecordScale;

            gameData.lastSceneUICategoryData = null;

            // The background was parented under the character root in InitCharacter, so it is
            // destroyed here rather than left behind with the root.
            GameObject.Destroy(mBgTextureTrans.gameObject);

            if (mainController.getCurSceneLock)
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
            }
            else {
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
            }

            base.OnUnRegister();
        }


        private void InitDressupCategories() {
            createDressupCategorySignal.Dispatch(mSceneId);
        }

        IEnumerator InitCharacter()
        {
            characterController = dressController.CreateMainCharacter();
            mCharacterTrans = dressController.mCharacterTrans;
            
            mRecordScale = mCharacterTrans.localScale;
            // Shown at ten times size; ProcessTapGesture drops back to unit scale while baking
            // meshes.
            mCharacterTrans.localScale = Vector3.one*10f;
            mCharacterTrans.localPosition = Vector3.zero;
            characterAnimator = mCharacterTrans.GetComponent<Animator>();
            characterAnimator.runtimeAnimatorController = targetAnimatorController;
            // Read straight after the controller is assigned, so this is the entry state that
            // Update compares against.
            recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            
            mSceneRootTrans = dressController.mCharacterRootTrans;
            mSceneRootTrans.position = Vector3.zero;

            // Waits frame by frame; posing, the background parenting and the level-load release
            // all wait for the clothes.
            while (!characterController.IsAllClothReady)
            {
                yield return new WaitForEndOfFrame();
            }

            // Parenting makes the background follow the root through drags, pinches and the
            // category tweens.
            mBgTextureTrans.SetParent(mSceneRootTrans);
            startPlayPose = true;

            delayLoadLevelSignal.Dispatch(false);

            // Clears this scene's first-entry flag before counting, so the current scene is
            // included. For example, a first Dress entry with Haute seen before and Mall not seen
            // gives 2.
            if (recordStateModel.firstEnterScene(mSceneId)) {
                recordStateModel.SetFirstEnteredScene(mSceneId, false);
                int diffDressUpEnter = 0;
                GameSceneId[] checkSceneIds = new GameSceneId[ 3 ] { GameSceneId.Dress, GameSceneId.Haute, GameSceneId.Mall };
                foreach (GameSceneId pId in checkSceneIds) {
                    if (!recordStateModel.firstEnterScene(pId)) {
                        diffDressUpEnter++;
                    }
                }
                Debug.LogWarning("Flurry: Distinct_DressUp_Enter " + diffDressUpEnter);
                pluginManager.LogEvent("Distinct_DressUp_Enter","Count", diffDressUpEnter.ToString());
            }
        }

        /// <summary>
        /// Stores the new category as current, which the tap handler compares against. The camera
        /// and the character root then ease to the category's positions over one second.
        /// </summary>
        private void OnDressupItemsCreateEvent(CocoUICategoryData pTargetData) {
            if (characterController != null) {
                characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            }            
            dressCategoryData = pTargetData;

            

            LeanTween.moveLocal(mMainCamera.gameObject, pTargetData.cameraPos, 1f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.moveLocal(mSceneRootTrans.gameObject, pTargetData.characterPos, 1f).setEase(LeanTweenType.easeOutQuad);
        }



        /// <summary>
        /// Intersects the touch ray with the plane z = pZ. For example, an origin at z 1.25 and a
        /// direction z of -1 with pZ 0 give t 1.25 along the ray.
        /// </summary>
        private Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ) {
            Ray tRay = pCamera.ScreenPointToRay(pScreenPos);
            float t = (pZ - tRay.origin.z) / tRay.direction.z;
            return tRay.GetPoint(t);
        }

        private void ProcessTapGesture(TapGesture pTapGesture) {
            // Taps on UI are ignored.
            if (mainController.IsUGUITouched)
            {
                return;
            }

            // Drops to unit scale so the baked meshes do not carry the tenfold scale, which the
            // collider's transform applies again.
            Vector3 tOringnalScale = mCharacterTrans.localScale;
            mCharacterTrans.localScale = Vector3.one;

            List<MeshCollider> tCollidersList = new List<MeshCollider>();
            foreach (KeyValuePair<string, SkinnedMeshRenderer[]> kvp in dressController.mCurCharacterController.GetDressupSkinedMeshRendersDic) {
                var tSMRArray = kvp.Value;
                for (int i = 0; i < tSMRArray.Length; i++) {
                    var tSMR = tSMRArray[i];
                    if (tSMR == null) {
                        continue;
                    }
                    
                    // Only colliders added here are recorded for removal; existing ones keep their
                    // component but get a freshly baked mesh.
                    MeshCollider tTargetMeshCol = tSMR.gameObject.GetComponent<MeshCollider>();
                    if (tTargetMeshCol == null) {
                        tTargetMeshCol = tSMR.gameObject.AddComponent<MeshCollider>();
                        tCollidersList.Add(tTargetMeshCol);
                    }

                    // Each tap bakes new meshes, so the previous baked mesh is destroyed rather
                    // than left allocated.
                    Mesh tBakedMesh = tTargetMeshCol.sharedMesh;
                    if (tBakedMesh != null) {
                        GameObject.Destroy(tBakedMesh);
                    }
                    tBakedMesh = new Mesh();
                    tSMR.BakeMesh(tBakedMesh);
                    tBakedMesh.name = tSMR.sharedMesh.name;
                    tTargetMeshCol.sharedMesh = tBakedMesh;
                }
            }
            mCharacterTrans.localScale = tOringnalScale;
            
            // The capsule is turned off so the ray reaches the clothing meshes, then set back to
            // its earlier state; the character must have a CapsuleCollider.
            CapsuleCollider tCharacterCapsuleCol = mCharacterTrans.GetComponent<CapsuleCollider>();
            bool tIsEnableCollider = tCharacterCapsuleCol.enabled;
            tCharacterCapsuleCol.enabled = false;

            Ray tRay = mMainCamera.ScreenPointToRay(pTapGesture.Position);
            RaycastHit tHit;
            GameObject tTargetGameObject = null;
            // Only layers the camera renders can be hit, up to a distance of 10000.
            if (Physics.Raycast(tRay, out tHit, 10000, mMainCamera.cullingMask)) {
                tTargetGameObject = tHit.transform.gameObject;
            }
            tCharacterCapsuleCol.enabled = tIsEnableCollider;            

            if (tTargetGameObject != null) {
                Debug.LogWarning("Tapped Object : " + tTargetGameObject.name);
            } else {
                Debug.LogWarning("null !");
            }
            // Removes the temporary colliders together with their baked meshes once the hit is
            // known.
            foreach (MeshCollider pMC in tCollidersList) {
                GameObject.Destroy(pMC.sharedMesh);
                GameObject.Destroy(pMC);
            }

            if (tTargetGameObject != null) {
                List<CocoUICategoryData> allCategoryDataList = gameData.SceneUIBigCategoryGroup;
                CocoUICategoryData tTargetCategoryData = null;
                // First match wins: the object name must contain the lowercased category name. For
                // example, "Shoes" matches "shoes_01" but not "Shoes_01".
                foreach (CocoUICategoryData pData in allCategoryDataList) {
                    Debug.LogWarning(pData.categoryName);
                    string pCategoryLowName = pData.categoryName.ToLower();
                    if (tTargetGameObject.name.Contains(pCategoryLowName)) {
                        tTargetCategoryData = pData;
                        break;
                    }
                }
                if (tTargetCategoryData != null) {
                    // Dispatches only for a different category, so tapping the current one does
                    // not restart the tweens.
                    if (tTargetCategoryData.categoryName != dressCategoryData.categoryName) {
                        createDressupItemsSignal.Dispatch(tTargetCategoryData);
                    }
                }
            }
        }

        private void ProcessDragGesture(DragGesture pDragGesture) {
            switch (pDragGesture.Phase) { 
                case ContinuousGesturePhase.Started:
                    isUGUITouched = mainController.IsUGUITouched;
                    // The first delta's dominant axis fixes the mode for the whole drag.
                    // Horizontal rotates; vertical, or a tie, moves.
                    mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
                    if (!mIsDragRotating) {
                        // The grab point lies on the character's z plane with x pinned to the
                        // character, and the offset keeps the root from jumping to the finger.
                        mHitPointPos = GetWorldPos(mMainCamera, pDragGesture.Position, mCharacterTrans.position.z);
                        mHitPointPos.x = mCharacterTrans.position.x;
                        mHitPointOffset = mHitPointPos - mCharacterTrans.position;

                        // The height limits grow with the zoom. At the far point t is 0, so
                        // nothing moves. Fully zoomed in (t 0.85) the root may go 0.08 down and
                        // 0.42 up; halfway it is 0.04 and 0.21.
                        float t = mCameraFarPos.z - mMainCamera.transform.localPosition.z;
                        mYLimitUp = 0.08f *  Mathf.Abs(t) / Mathf.Abs(mCameraPosOffSet);
                        mYLimitDown = 0.42f * Mathf.Abs(t) / Mathf.Abs(mCameraPosOffSet);
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    if (!isUGUITouched) {
                        if (mIsDragRotating) {
                            // Half a degree around Y per unit of horizontal movement.
                            mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
                        } else {
                            // Only y follows the finger, inside the limits set when the drag
                            // started.
                            Vector3 targetPos = GetWorldPos(mMainCamera, pDragGesture.Position, mHitPointPos.z) - mHitPointOffset;
                            targetPos.x = mSceneRootTrans.position.x;
                            targetPos.y = Mathf.Clamp(targetPos.y, -mYLimitUp, mYLimitDown);
                            mSceneRootTrans.position = targetPos;
                        }
                    }
                    break;
                
                case ContinuousGesturePhase.Ended:
                    // Clears the UI-touch state so the next gesture reads it afresh.
                    isUGUITouched = false;
                    break;
                
                default:
                    break;
            }
        }


        private void ProcessPinchGesture(PinchGesture gesture) {
            switch (gesture.Phase) { 
                case ContinuousGesturePhase.Started:        
                    // A pinch that begins on UI is ignored until it ends.
                    isUGUITouched = mainController.IsUGUITouched;
                    break;
        
                case ContinuousGesturePhase.Updated:
                    if (!isUGUITouched) {
                        Vector3 mTargetCameraPos = mMainCamera.transform.localPosition;
                        // A positive delta moves the camera toward the close point, because
                        // mCameraMoveDir points far. Because that direction has no y, clamping x
                        // and z keeps the camera between the two points.
                        mTargetCameraPos -= mCameraMoveDir.normalized * gesture.Delta * Time.deltaTime * 0.8f;
                        mTargetCameraPos.x = Mathf.Clamp(mTargetCameraPos.x, -0.18f, -0.05f);
                        mTargetCameraPos.z = Mathf.Clamp(mTargetCameraPos.z, 0.4f, 1.25f);
                        mMainCamera.transform.localPosition = mTargetCameraPos;

                        // When zooming out, the root eases back toward the origin by a
                        // frame-scaled fraction, which Lerp caps at 1.
                        if (gesture.Delta < 0) {
                            mSceneRootTrans.localPosition = Vector3.Lerp(mSceneRootTrans.localPosition, Vector3.zero, -gesture.Delta * Time.deltaTime * 1.7f);
                        }
                    }
                    break;
                
                case ContinuousGesturePhase.Ended:
                    isUGUITouched = false;
                    break;
                
                default:
                    break;
            }
        }

        /// <summary>
        /// On resume from pause, asks for the rewarded-video buttons to be refreshed.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                refreshRvSignal.Dispatch();
            }
        }

    }
}
