/*
 * Runs the cover-shoot scene around the shared main character. OnRegister switches the music,
 * subscribes to the scene's signals, and builds the character through dressController. It also
 * resets the character's root and its own transform, attaches mCharacterAnimatorController and
 * starts scene-duration tracking. When the level-load-finished signal arrives, it opens the
 * cover-selection modal and starts an endless loop of random T-pose animations. Finishing the
 * cover selection shows a tutorial on the first visit only. OnUnRegister removes the same
 * listeners and ends the tracking, using the same lock branch as OnRegister.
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
    public class GameCoverShootSceneManager : GameView {
        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public GameMainController gameMainController { get; set; }

        [Inject]
        public GameCommonIdButtonSignal commonIdButtonSignal { get; set; }

        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }

        [Inject]
        public SwipeGestureSignal swipeGestureSignal { get; set; }

        [Inject]
        public TwoFingerDragGestureSignal twoFingerDragGestureSignal { get; set; }

        [Inject]
        public PinchGestureSignal pinchGestureSignal { get; set; }

        [Inject]
        public CoverShootSelectCoverSignal coverShootSelectCoverSignal { get; set; }

        [Inject]
        public IModalityManager modalityManager{ get; set; }

        [Inject]
        public GameLoadLevelFinishedSignal gameLoadLevelFinishedSignal { get; set; }

        [Inject]
        public GameData gameData { get; set;}

        [Inject]
        public CameraResetSignal cameraResetSignal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        private Camera mMainCamera;

        private Transform mCharacterTrans;

        private Transform mSceneRootTrans;

        private Vector3 mHitPointPos;

        private Vector3 mHitPointOffset;

        /// <summary>
        /// Used as the character's animator controller; it needs an integer parameter "TPose" and
        /// states whose names match gameData.getTShowTpoesAniName for values 1 to 4.
        /// </summary>
        public RuntimeAnimatorController mCharacterAnimatorController;

        private Animator mAnimator;

        private AnimatorStateInfo animatorInfo;

        private GameSceneId mCurSceneId;

        private List<string> textureIdList;

        private bool isOperateCharacter = false;

        private bool isUGUITouched = false;

        protected override void Awake(){
            base.Awake();
        }

        protected override void Start() {
            base.Start();
        }

        private void loadLevelFinished() {
            // Second argument passed as true to the modality manager; the modal is created from
            // this prefab path.
            modalityManager.Add(new AppModalHandle("UIPrefabs/CoverShoot_SelectCover_Prefab"), true);
            // The coroutine never ends on its own and uses mAnimator, which OnRegister sets up.
            StartCoroutine(showTPosAnis());
        }

        protected override void OnRegister() {
            base.OnRegister();

            // Stops whatever is on the music layer first, so the looping map music does not
            // overlap the previous track.
            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.MapBgMusic, SoundLayer.Music, true);

            commonIdButtonSignal.AddListener(ProcessButtonClicks);
            dragGestureSignal.AddListener(ProcessDragGesture);
            pinchGestureSignal.AddListener(ProcessPinchGesture);
            gameLoadLevelFinishedSignal.AddListener(loadLevelFinished);
            coverShootSelectCoverSignal.AddListener(SelectCoverFinished);

            mMainCamera = Camera.main;
            // Puts the camera back in its default pose before the character is placed in front of
            // it.
            cameraResetSignal.Dispatch(0);

            dressController.CreateMainCharacter();
            mCharacterTrans = dressController.mCharacterTrans;
            mSceneRootTrans = dressController.mCharacterRootTrans;

            // Zeroes the root and the character so the character sits at the origin with unit
            // scale before it is turned to face the camera.
            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;

            mCharacterTrans.localPosition = Vector3.zero;
            mCharacterTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localScale = Vector3.one;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera(mMainCamera.transform);

            // Reuses an existing Animator or adds one, so the controller assignment below always
            // has a target.
            mAnimator = mCharacterTrans.gameObject.GetComponent<Animator>();
            if (mAnimator == null) {
                mAnimator = mCharacterTrans.gameObject.AddComponent<Animator>();
            }
            mAnimator.runtimeAnimatorController = mCharacterAnimatorController;

            // Called here and again in OnUnRegister, so cover-photo attributes do not carry over
            // between visits.
            gameData.resetCoverPhotoAttribute();

            mCurSceneId = gameData.currentSceneId;
            // A locked scene starts tracking flagged as locked. The coroutine is started by name
            // so OnUnRegister can stop it by the same string.
            if (gameMainController.getCurSceneLock)
            {
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
                StartCoroutine("waitSceneUnlock");
            }
            else {
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }
        }

        /// <summary>
        /// Polls once per frame and switches the tracking over as soon as the lock is lifted.
        /// </summary>
        IEnumerator waitSceneUnlock() {
            while (gameMainController.getCurSceneLock) {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry(mCurSceneId);
        }

        protected override void OnUnRegister() {
            pinchGestureSignal.RemoveListener(ProcessPinchGesture);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
            gameLoadLevelFinishedSignal.RemoveListener(loadLevelFinished);
            commonIdButtonSignal.RemoveListener(ProcessButtonClicks);
            coverShootSelectCoverSignal.RemoveListener(SelectCoverFinished);

            gameData.resetCoverPhotoAttribute();

            // Mirrors OnRegister: if the scene is still locked the waiting coroutine is stopped
            // and tracking ends flagged as locked.
            if (gameMainController.getCurSceneLock)
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
            }
            else {
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
            }

            base.OnUnRegister();
        }

        private void SelectCoverFinished () {
            // Clears the first-visit flag before opening the tutorial, so it appears only on the
            // first finished cover selection.
            if (recordStateModel.firstEnterScene(GameSceneId.CoverShoot)) {
                recordStateModel.SetFirstEnteredScene(GameSceneId.CoverShoot, false);
                modalityManager.Add(new AppModalHandle("UIPrefabs/CoverShoot_Tutorial_Prefab"), true);
            }
        }

        private void ProcessButtonClicks(GameButtonID pTargetId) {
        }

        IEnumerator showTPosAnis() {
            int tPoseNum = 0;

            while (true) {
                // The integer Range excludes its upper bound, so this gives 1 to 4; for example
                // Range returning 2 gives pose 3.
                tPoseNum = UnityEngine.Random.Range(0, 4) + 1;

                string tAniName = gameData.getTShowTpoesAniName (tPoseNum);

                mAnimator.SetInteger("TPose", tPoseNum);
                // After SetInteger the transition happens later, so the state on layer 0 is
                // re-read each frame until it has the pose's name.
                animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
                while (!animatorInfo.IsName(tAniName))
                {
                    animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
                    yield return new WaitForEndOfFrame();
                }
                // Waits one full length of the pose state before releasing it.
                yield return new WaitForSeconds(animatorInfo.length);

                // Setting TPose back to 0 ends the pose. A pose cycle lasts the transition frames,
                // the clip length and a 2 second pause.
                tPoseNum = 0;
                mAnimator.SetInteger("TPose", tPoseNum);
                yield return new WaitForSeconds(2f);
            }
        }



        private void ProcessDragGesture(DragGesture gesture) {
        }

        private Vector3 GetScreenToWorldPos(Camera pTargetCamera, Vector3 pScreenPos) {
            return pTargetCamera.ScreenToWorldPoint(pScreenPos);
        }

        private Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ) {
            Ray ray = pCamera.ScreenPointToRay(pScreenPos);
            float t = (pZ - ray.origin.z) / ray.direction.z;
            return ray.GetPoint(t);
        }

        private void ProcessPinchGesture(PinchGesture gesture) {
        }
    }

}
