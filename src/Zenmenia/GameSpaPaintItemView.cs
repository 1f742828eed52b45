/*
 * Drives one draggable spa tool. On press it moves under a drag layer, takes its drag scale and
 * angle, turns off the character's capsule collider and sets up two paint kits. On drag it follows
 * the pointer and casts a ray from its tip point onto the face mesh, then paints, erases or
 * removes pimples depending on the category. Each hit's texture coordinate is matched against
 * target lists in the shared GameData, and emptying a list raises the category-over signal, which
 * OnEndDrag uses to move on. Release restores parent, transform and collider. OnRegister must run
 * first, since it caches the rest pose and the scene objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class GameSpaPaintItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// 此工具的目标category类型
        /// </summary>
        public AssetCategoryType targetCategoryType;

        /// <summary>
        /// 点击时隐藏的物件
        /// </summary>
        public GameObject[] hideObjs = null;

        /// <summary>
        /// Rest scale, local position, angle and parent are captured once in OnRegister and
        /// restored by ChangeTransform and SetDragToolParent on release.
        /// </summary>
        private Vector3 recordScale;
        private Vector3 recordPos;
        /// <summary>
        /// Offset in the tool's own already scaled and rotated local space, applied after the
        /// pointer's world position to shift the held tool away from the pointer.
        /// </summary>
        public Vector3 toolPosOffSet;
        /// <summary>
        /// Local point on the tool that is projected back to screen space each drag frame; the
        /// paint ray starts there, not at the pointer.
        /// </summary>
        public Vector3 toolRayPos;
        /// <summary>
        /// Scale and angle used while held; changeScale defaults to unit scale.
        /// </summary>
        public Vector3 changeScale = new Vector3(1f, 1f, 1f);
        private Vector3 recordEurAngle;
        public Vector3 changeAngle;
        private Image dragParentImage;
        private Transform recordParentTrans;

        /// <summary>
        /// The current character's collider, disabled while a tool is held and re-enabled on
        /// release.
        /// </summary>
        private CapsuleCollider capsuleCollider;

        /// <summary>
        /// brushMask shapes both kits' brushes and must be set, because InitPaintData reads its
        /// width; canvasMask feeds the paint mask and pattern, and pimple tools replace it for one
        /// character.
        /// </summary>
        public Texture2D brushMask;
        public Texture2D eraseMask;
        public Texture2D canvasMask;
        /// <summary>
        /// Set once a Pouch, Concealer or pimple target list is cleared; ProcessCategoryOver
        /// requires it before advancing.
        /// </summary>
        private bool isCategoryFinished;

        /// <summary>
        /// Looked up only for the two pimple categories, so only pimple drags use them.
        /// </summary>
        private ParticleSystem singleEffectParticle;
        private Camera particleCamera;
        private Camera uiCamera;

        /// <summary>
        /// Indices removed from a pimple position list, kept in removal order and replayed against
        /// the tip images in InitPimpleTip; created only for the pimple categories.
        /// </summary>
        private List<int> listRemovePimple;
        #region extension field

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject]
        public GameMakeupController makeupController { get; set; }

        [Inject]
        public CocoMakeupPaintKit makeupPaintKit { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public ShowOrHideSpaPlateSignal showOrHideSpaPlateSignal { get; set; }
        [Inject]
        public UICategoryButtonSelectByNameSignal buttonSelectByNameSignal { get; set; }

        [Inject]
        public SpaCategoryOverSignal spaCategoryOverSignal { get; set; }

        [Inject]
        public SpaCleanMainPaintSignal cleanMainPaintSignal { get; set; }

        [Inject]
        public ShowOrHideToolTipSignal showToolTipSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        #endregion extension field

        /// <summary>
        /// Caches the rest pose before anything moves the tool, finds the drag parent and UI camera
        /// by name and tag, then seeds this category's targets and shows its first-time tip.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            recordScale = transform.localScale;
            recordPos = transform.localPosition;
            recordEurAngle = transform.localEulerAngles;
            recordParentTrans = transform.parent;
            capsuleCollider = dressController.mCurCharacterController.GetComponent<CapsuleCollider>();
            dragParentImage = GameObject.Find("Spa_ToolsDragParent").GetComponent<Image>();
            uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            showOrHideSpaPlateSignal.AddListener(ShowOrHideSpaPlateEvent);

            // Each registration of a Pouch or Concealer tool resets the shared
            // gameData.listSpaPaintPos.
            InitPaintOverPosData();
            InitTipData();
        }

        /// <summary>
        /// Unhooks the plate signal first, then hides the tip and resets all makeup painting before
        /// dropping the texture references.
        /// </summary>
        protected override void OnUnRegister()
        {
            showOrHideSpaPlateSignal.RemoveListener(ShowOrHideSpaPlateEvent);
            HideTipData();
            CleanPaintData();
            capsuleCollider = null;
            brushMask = null;
            eraseMask = null;
            canvasMask = null;
            base.OnUnRegister();
        }

        /// <summary>
        /// The tool is reparented before ChangeTransform places it from the press point. Raycast
        /// blocking is turned off so UI raycasts pass through the held tool. Both kits are
        /// configured on every press, so their brush, mask and layer match this tool even if
        /// another tool used them last.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
            SetDragToolParent(true);
            HideTargetObjs(true);
            ChangeTransform(true, eventData.position);
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            capsuleCollider.enabled = false;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera();
            InitMainMakeupKitData();
            InitPaintData();
            PlayLoopAudio(true);
        }

        /// <summary>
        /// Reverses OnPointerDown: restores parent and rest pose, re-enables the collider and
        /// raycast blocking, hides the tip, and stops both the loop sound and the stroke sound.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            SetDragToolParent(false);
            HideTargetObjs(false);
            capsuleCollider.enabled = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            ChangeTransform(false, recordPos);
            HideTipData();
            PlayLoopAudio(false);
            PlayAudioEffect(false);
        }

        /// <summary>
        /// Starts the character's tool-in animation; for pimple tools it also shows the tip and
        /// hides the tips of pimples already removed.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, AnimEventType.ToSpaToolClipInAnimState);
            InitPimpleTip();
        }

        /// <summary>
        /// Each frame places the tool at the pointer plus toolPosOffSet, projects toolRayPos to
        /// screen to get the paint point, and routes that point by category; any other category
        /// only moves the tool.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            transform.position = uiCamera.ScreenToWorldPoint(eventData.position);
            transform.position = transform.TransformPoint(toolPosOffSet);
            Vector3 mPaintPos = uiCamera.WorldToScreenPoint(transform.TransformPoint(toolRayPos));
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                case AssetCategoryType.Spa_Mask:
                    ProcessPaintMaskUpdate(mPaintPos);
                    break;
                case AssetCategoryType.Spa_Pimple:
                case AssetCategoryType.Spa_PimpleSwab:
                    ProcessCleanPimplePaint(mPaintPos);
                    break;
                case AssetCategoryType.Spa_Pouch:
                case AssetCategoryType.Spa_Concealer:
                    ProcessCleanMainMaskPaint(mPaintPos);
                    break;
            }
        }

        /// <summary>
        /// Skipped entirely while gameData.spaDropItemInUse is set, which leaves the animation
        /// state untouched. Cleanser and Mask never advance here; every other category tries
        /// ProcessCategoryOver.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (gameData.spaDropItemInUse)
            {
                return;
            }
            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, AnimEventType.ExitState);
            bool checkIsPaintFinished = true;
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                    checkIsPaintFinished = false;
                    break;
                case AssetCategoryType.Spa_Mask:
                    checkIsPaintFinished = false;
                    break;
            }
            if (checkIsPaintFinished)
            {
                //是否绘制完成
                ProcessCategoryOver();
            }
        }

        #region 处理画物件的刷新

        /// <summary>
        /// Cleanser and Mask paint on makeupController.MakeupKit at the hit texture coordinate. A
        /// miss ends the stroke, so the next hit starts a new one, and it stops the stroke sound.
        /// </summary>
        private void ProcessPaintMaskUpdate(Vector3 mPaintPos)
        {
            Ray mRay = Camera.main.ScreenPointToRay(mPaintPos);
            MeshCollider mMeshCollider = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
            RaycastHit mHitInfo;
            if (mMeshCollider.Raycast(mRay, out mHitInfo, Mathf.Infinity))
            {
                makeupController.MakeupKit.Paint(mHitInfo.textureCoord);
                CheckHitOverPos(mHitInfo.textureCoord);
                PlayAudioEffect(true);
            }
            else
            {
                makeupController.MakeupKit.PaintEnd();
                PlayAudioEffect(false);
            }
        }

        #region 处理清理痘痘、纸巾

        /// <summary>
        /// A pimple is removed when the hit lies within sqrt(2e-4) ≈ 0.0141 texture units of a
        /// stored position, and only the first match per frame is taken. Example: a hit at (0.500,
        /// 0.500) against a pimple at (0.510, 0.505) gives 0.0001 + 0.000025 = 1.25e-4 &lt; 2e-4,
        /// so that pimple is erased.
        /// </summary>
        private void ProcessCleanPimplePaint(Vector3 mPaintPos)
        {
            Ray ray = Camera.main.ScreenPointToRay(mPaintPos);
            MeshCollider mMeshCollider = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
            RaycastHit hitInfo;
            if (mMeshCollider.Raycast(ray, out hitInfo, Mathf.Infinity))
            {
                Vector2 clickPos = hitInfo.textureCoord;//屏幕点击坐标系 -- 标准    
                //清理痘痘
                if (targetCategoryType == AssetCategoryType.Spa_Pimple)
                {
                    requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, AnimEventType.ToSpaPimpleInAnimState);
                    for (int i = 0; i < gameData.listPimeplePos.Count; i++)
                    {
                        //在范围内
                        if (Vector2.SqrMagnitude(gameData.listPimeplePos[i] - clickPos) < 2e-4f)
                        {
                            // Erases at the stored pimple position, not at the hit point, as one
                            // stamped stroke.
                            makeupPaintKit.Paint(gameData.listPimeplePos[i]);
                            makeupPaintKit.PaintEnd();
                            // The index is recorded in removal order so InitPimpleTip can delete
                            // the tip image at the same, equally shifting, position.
                            gameData.listPimeplePos.RemoveAt(i);
                            listRemovePimple.Add(i);
                            // ScreenToWorldPoint treats z as depth from the particle camera, so
                            // the burst appears 3.2 units in front of it at the paint point's
                            // screen position.
                            mPaintPos.z = 3.2f;
                            singleEffectParticle.transform.position = particleCamera.ScreenToWorldPoint(mPaintPos);
                            singleEffectParticle.Play();
                            soundManager.PlaySound(CustomSoundMapping.Map.SpaPimpleEffect, SoundLayer.Main, false);
                            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, AnimEventType.FinishState);
                            CheckHitOverPos(clickPos);
                            FinishedTip();
                            break;
                        }
                    }
                }
                //使用纸巾
                else
                {
                    // The swab branch mirrors the pimple one on listPimepleSwabPos, but plays its
                    // own sound and no finish animation.
                    for (int i = 0; i < gameData.listPimepleSwabPos.Count; i++)
                    {
                        //在范围内
                        if (Vector2.SqrMagnitude(gameData.listPimepleSwabPos[i] - clickPos) < 2e-4f)
                        {
                            makeupPaintKit.Paint(gameData.listPimepleSwabPos[i]);
                            makeupPaintKit.PaintEnd();
                            gameData.listPimepleSwabPos.RemoveAt(i);
                            listRemovePimple.Add(i);
                            mPaintPos.z = 3.2f;
                            singleEffectParticle.transform.position = particleCamera.ScreenToWorldPoint(mPaintPos);
                            singleEffectParticle.Play();
                            soundManager.PlaySound(CustomSoundMapping.Map.SpaPimpleSwabEffect, SoundLayer.Main, false);
                            CheckHitOverPos(clickPos);
                            FinishedTip();
                            break;
                        }
                    }
                }
            }
        }

        #endregion 处理清理痘痘、纸巾

        /// <summary>
        /// Pouch and Concealer erase on the main kit, which InitMainMakeupKitData put in erase
        /// mode, checking targets and retiring the first-use tip on every hit.
        /// </summary>
        private void ProcessCleanMainMaskPaint(Vector3 mPaintPos)
        {
            Ray mRay = Camera.main.ScreenPointToRay(mPaintPos);
            MeshCollider mMeshCollider = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
            RaycastHit mHitInfo;
            if (mMeshCollider.Raycast(mRay, out mHitInfo, Mathf.Infinity))
            {
                makeupPaintKit.Paint(mHitInfo.textureCoord);
                CheckHitOverPos(mHitInfo.textureCoord);
                FinishedTip();
                PlayAudioEffect(true);
            }
            else
            {
                makeupPaintKit.PaintEnd();
                PlayAudioEffect(false);
            }
        }

        #endregion 处理画物件的刷新

        /// <summary>
        /// Pouch and Concealer start with fresh lists of target texture coordinates. The pimple
        /// tools instead fetch the particle camera and effect, and for Bella they load a pimple
        /// texture into canvasMask. Other categories change nothing here.
        /// </summary>
        private void InitPaintOverPosData()
        {
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Pouch:
                    gameData.listSpaPaintPos = new List<Vector2>();
                    gameData.listSpaPaintPos.Add(new Vector2(0.6427f, 0.6877f));
                    gameData.listSpaPaintPos.Add(new Vector2(0.5836f, 0.6895f));
                    gameData.listSpaPaintPos.Add(new Vector2(0.2778f, 0.6934f));
                    gameData.listSpaPaintPos.Add(new Vector2(0.2164f, 0.6922f));
                    break;

                case AssetCategoryType.Spa_Concealer:
                    gameData.listSpaPaintPos = new List<Vector2>();
                    gameData.listSpaPaintPos.Add(new Vector2(0.5881f, 0.6038f));
                    gameData.listSpaPaintPos.Add(new Vector2(0.264f, 0.612f));
                    break;

                case AssetCategoryType.Spa_Pimple:
                    particleCamera = GameObject.FindWithTag("Camera_Particel").GetComponent<Camera>();
                    singleEffectParticle = GameObject.Find("particle_spa_pimple").GetComponent<ParticleSystem>();
                    if (gameData.curRole == GameCharacterTypes.Bella)
                        canvasMask = Resources.Load("Spa/pimple_003", typeof(Texture)) as Texture2D;
                    listRemovePimple = new List<int>();
                    break;

                case AssetCategoryType.Spa_PimpleSwab:
                    particleCamera = GameObject.FindWithTag("Camera_Particel").GetComponent<Camera>();
                    singleEffectParticle = GameObject.Find("particle_spa_pimple").GetComponent<ParticleSystem>();
                    if (gameData.curRole == GameCharacterTypes.Bella)
                        canvasMask = Resources.Load("Spa/pimple_004", typeof(Texture)) as Texture2D;
                    listRemovePimple = new List<int>();
                    break;
            }
        }

        /// <summary>
        /// Matches a hit against the category's targets and removes at most one per call. The radii
        /// are sqrt(3.6e-3) = 0.06 for Cleanser and Mask and sqrt(4e-3) ≈ 0.063 for Pouch and
        /// Concealer. Example: a hit at (0.64, 0.69) against (0.6427, 0.6877) gives about 1.26e-5,
        /// so that entry is removed and the count drops from 4 to 3.
        /// </summary>
        private void CheckHitOverPos(Vector2 mTargetPos)
        {
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                case AssetCategoryType.Spa_Mask:
                    // Cleanser and Mask use whatever listSpaPaintPos GameData holds, and removing
                    // entries here never raises the over signal.
                    for (int i = 0; i < gameData.listSpaPaintPos.Count; i++)
                    {
                        //在范围内
                        if (Vector2.SqrMagnitude(gameData.listSpaPaintPos[i] - mTargetPos) < 3.6e-3f)
                        {
                            gameData.listSpaPaintPos.RemoveAt(i);
                            Debug.LogWarning(targetCategoryType + " num " + gameData.listSpaPaintPos.Count);
                            break;
                        }
                    }
                    break;

                case AssetCategoryType.Spa_Pouch:
                case AssetCategoryType.Spa_Concealer:
                    for (int i = 0; i < gameData.listSpaPaintPos.Count; i++)
                    {
                        //在范围内
                        if (Vector2.SqrMagnitude(gameData.listSpaPaintPos[i] - mTargetPos) < 4e-3f)
                        {
                            gameData.listSpaPaintPos.RemoveAt(i);
                            Debug.LogWarning(targetCategoryType + " num " + gameData.listSpaPaintPos.Count);
                            // Once the list is empty the loop no longer runs, so
                            // cleanMainPaintSignal fires once per emptying, and isCategoryFinished
                            // keeps the over signal to one per view.
                            if (gameData.listSpaPaintPos.Count == 0)
                            {
                                if (!isCategoryFinished)
                                {
                                    isCategoryFinished = true;
                                    spaCategoryOverSignal.Dispatch(targetCategoryType);
                                }
                                cleanMainPaintSignal.Dispatch(targetCategoryType);
                            }
                            break;
                        }
                    }
                    break;

                case AssetCategoryType.Spa_Pimple:
                case AssetCategoryType.Spa_PimpleSwab:
                    // Pimple tools finish only when both the pimple and swab lists are empty; this
                    // is guarded by listSpaOverCategory rather than by isCategoryFinished.
                    if (gameData.listPimeplePos.Count == 0 && gameData.listPimepleSwabPos.Count == 0)
                        if (!gameData.listSpaOverCategory.Contains(targetCategoryType))
                        {
                            spaCategoryOverSignal.Dispatch(targetCategoryType);
                            isCategoryFinished = true;
                        }
                    break;
            }
        }

        private void HideTargetObjs(bool pStatus)
        {
            for (int i = 0; i < hideObjs.Length; i++)
            {
                hideObjs[i].SetActive(!pStatus);
            }
        }

        /// <summary>
        /// The drag layer's image is shown only while a tool is held; on release the tool is
        /// parented back to the cached original parent.
        /// </summary>
        private void SetDragToolParent(bool pStatus)
        {
            dragParentImage.enabled = pStatus;
            transform.SetParent(!pStatus ? recordParentTrans : dragParentImage.transform);
        }

        /// <summary>
        /// Any plate show or hide, for any category, wipes all painting through the makeup
        /// controller.
        /// </summary>
        private void ShowOrHideSpaPlateEvent(bool pIsShow, AssetCategoryType pCategoryType)
        {
            CleanPaintData();
        }

        /// <summary>
        /// pPos is a screen point when pressing and is ignored when releasing, which restores the
        /// cached local position instead.
        /// </summary>
        private void ChangeTransform(bool pStatus, Vector3 pPos)
        {
            transform.localScale = !pStatus ? recordScale : changeScale;
            transform.localEulerAngles = !pStatus ? recordEurAngle : changeAngle;

            if (pStatus)
            {
                transform.position = uiCamera.ScreenToWorldPoint(pPos);
                // Uses the same two-step placement as OnDrag, so the press position matches the
                // first drag frame.
                transform.position = transform.TransformPoint(toolPosOffSet);
            }
            else
            {
                transform.localPosition = recordPos;
            }
        }

        /// <summary>
        /// Requires both this view's finished flag and the category's presence in
        /// gameData.listSpaOverCategory, which nothing in this class adds to; it then idles the
        /// character and selects the next category.
        /// </summary>
        private void ProcessCategoryOver()
        {
            if (!gameData.listSpaOverCategory.Contains(targetCategoryType) || !isCategoryFinished) return;
            requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, AnimEventType.Idle);
            buttonSelectByNameSignal.Dispatch(gameData.GetNextSpaCategoryName(targetCategoryType));
        }

        #region 初始化画的工具的参数

        /// <summary>
        /// Points makeupPaintKit at the controller's main kit in erase mode, replacing the injected
        /// instance, and picks layer, fill mode and brush size per category. Brush size defaults to
        /// 32, Concealer uses 64, and Cleanser and Mask use twice the screen width, e.g. 2 × 1080 =
        /// 2160. Does nothing without a makeup target.
        /// </summary>
        private void InitMainMakeupKitData()
        {
            if (makeupController.MakeupTargetTrans == null) return;
            makeupPaintKit = makeupController.mMainMakeupKit;
            makeupPaintKit.IsEraseMode = true;

            float mBrushSize = 32;
            CocoMakeupPattern.FillMode mPatternFillMode = CocoMakeupPattern.FillMode.BrushArea;

            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Pimple:
                    makeupPaintKit.SetCurrentCanvasLayer((int)MakeupCanvasLayer.MainMask);
                    break;

                case AssetCategoryType.Spa_PimpleSwab:
                    makeupPaintKit.SetCurrentCanvasLayer(101);
                    break;

                case AssetCategoryType.Spa_Pouch:
                    makeupPaintKit.SetCurrentCanvasLayer((int)MakeupCanvasLayer.Omber);
                    mPatternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                    break;

                case AssetCategoryType.Spa_Concealer:
                    makeupPaintKit.SetCurrentCanvasLayer((int)MakeupCanvasLayer.ConcealerMask);
                    mPatternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                    mBrushSize = 64;
                    break;

                case AssetCategoryType.Spa_Cleanser:
                    makeupPaintKit.SetCurrentCanvasLayer((int)MakeupCanvasLayer.CheekRouge);
                    mPatternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                    mBrushSize = Screen.width * 2;
                    break;

                case AssetCategoryType.Spa_Mask:
                    makeupPaintKit.SetCurrentCanvasLayer((int)MakeupCanvasLayer.EyeRingLeft);
                    mPatternFillMode = CocoMakeupPattern.FillMode.CanvasArea;
                    mBrushSize = Screen.width * 2;
                    break;
            }
            makeupPaintKit.CurrentBrush = new CocoMakeupBrush(brushMask);
            makeupPaintKit.CurrentPaintMask = new CocoMakeupMask(canvasMask);
            makeupPaintKit.CurrentPattern = new CocoMakeupPattern(canvasMask, mPatternFillMode);
            makeupPaintKit.CurrentBrush.Size = mBrushSize;
        }

        /// <summary>
        /// Configures makeupController.MakeupKit for normal painting. Only Cleanser and Mask change
        /// its step and layer, but brush, mask and pattern are rebuilt for every tool.
        /// </summary>
        private void InitPaintData()
        {
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                    makeupController.MakeupKit.CurrentStepType = MakeupStepType.FacePainting;
                    makeupController.MakeupKit.SetCurrentCanvasLayer((int)MakeupCanvasLayer.CheekRouge);
                    break;

                case AssetCategoryType.Spa_Mask:
                    makeupController.MakeupKit.CurrentStepType = MakeupStepType.EyeShadow;
                    makeupController.MakeupKit.SetCurrentCanvasLayer((int)MakeupCanvasLayer.EyeRingLeft);
                    break;
            }
            makeupController.MakeupKit.IsEraseMode = false;
            makeupController.MakeupKit.CurrentBrush = new CocoMakeupBrush(brushMask);
            // Integer division: a 64-pixel brush mask gives (64 + 1) / 2 = 32, and a 63-pixel one
            // also gives 32.
            makeupController.MakeupKit.CurrentBrush.Size = (brushMask.width + 1) / 2;
            makeupController.MakeupKit.CurrentPaintMask = new CocoMakeupMask(canvasMask);
            makeupController.MakeupKit.CurrentPattern = new CocoMakeupPattern(canvasMask, CocoMakeupPattern.FillMode.CanvasArea);
        }

        #endregion 初始化画的工具的参数

        #region 清理画过的记录

        private void CleanPaintData()
        {
            makeupController.ResetAll();
            makeupController.ClearMakupDataAssets();
        }

        #endregion 清理画过的记录

        #region tip设置      

        /// <summary>
        /// Acts only for pimple tools whose tip has not yet been retired.
        /// </summary>
        private void InitPimpleTip()
        {
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Pimple:
                case AssetCategoryType.Spa_PimpleSwab:
                    if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
                    {
                        showToolTipSignal.Dispatch(targetCategoryType, true);
                        
                        GameObject mTipParent = GameObject.Find("Tip_Pimples");
                        if (mTipParent != null)
                        {
                            // GetComponentsInChildren skips inactive objects by default, so the
                            // list holds only tips still shown. Replaying the recorded indices in
                            // order with RemoveAt shifts this list the same way the position list
                            // shifted. Example: removals at 2 then 0 hide tip 2, then the new tip
                            // 0.
                            List<GameObject> tmpTipList = mTipParent.GetComponentsInChildren<Image>().Select(item => item.gameObject).ToList();
                            foreach (int index in listRemovePimple)
                            {
                                tmpTipList[index].SetActive(false);
                                tmpTipList.RemoveAt(index);
                            }
                            // Cleared after replay so the same removals are not applied again.
                            listRemovePimple.Clear();
                        }
                    }
                    break;
            }
            
        }

        /// <summary>
        /// A first-time Pouch or Concealer registration shows the tip, flags it in GameData and
        /// plays the close-eye animation.
        /// </summary>
        private void InitTipData()
        {
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Pouch:
                    if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
                    {
                        showToolTipSignal.Dispatch(targetCategoryType, true);
                        gameData.isTipShow = true;
                        requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, AnimEventType.ToCloseEyeAnimState);
                    }

                    break;

                case AssetCategoryType.Spa_Concealer:
                    if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
                    {
                        showToolTipSignal.Dispatch(targetCategoryType, true);
                        gameData.isTipShow = true;
                        requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, AnimEventType.ToCloseEyeAnimState);
                    }
                    break;
            }
        }

        /// <summary>
        /// Always dispatches the hide, even when no tip is showing.
        /// </summary>
        private void HideTipData()
        {
            gameData.isTipShow = false;
            showToolTipSignal.Dispatch(targetCategoryType, false);
        }

        /// <summary>
        /// 清理过了之后的tip记录，防止反复提示
        /// </summary>
        private void FinishedTip()
        {
            // Pouch and Concealer retire the tip on their first hit. Pimple tools hide it on each
            // removal but retire it only when their list is empty, so it can show again on the
            // next drag.
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Pouch:
                case AssetCategoryType.Spa_Concealer:
                    if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
                    {
                        gameData.listTipCategoryDatas.Add(targetCategoryType);
                        HideTipData();
                    }
                    break;

                case AssetCategoryType.Spa_Pimple:
                    if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
                    {
                        if (gameData.listPimeplePos.Count == 0)
                            gameData.listTipCategoryDatas.Add(targetCategoryType);
                        HideTipData();
                    }
                    break;

                case AssetCategoryType.Spa_PimpleSwab:
                    if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
                    {
                        if (gameData.listPimepleSwabPos.Count == 0)
                            gameData.listTipCategoryDatas.Add(targetCategoryType);
                        HideTipData();
                    }
                    break;
            }
        }

        #endregion tip设置

        #region 音效处理

        /// <summary>
        /// Pouch only: a looping clip started on press and stopped on release; while the Main layer
        /// is muted it is neither started nor stopped.
        /// </summary>
        private void PlayLoopAudio(bool pStart)
        {
            if (soundManager.IsLayerMuted(SoundLayer.Main)) return;
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Pouch:
                    if (pStart)
                        GetComponent<AudioSource>().Play();
                    else
                        GetComponent<AudioSource>().Stop();
                    break;
            }
        }

        /// <summary>
        /// Per-hit stroke sound for Cleanser, Mask and Concealer. It starts once while hits
        /// continue and stops on a miss or release; the isPlaying check keeps each hit frame from
        /// restarting it.
        /// </summary>
        private void PlayAudioEffect(bool pStart)
        {
            if (soundManager.IsLayerMuted(SoundLayer.Main)) return;

            if (GetComponent<AudioSource>() == null) return;
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                case AssetCategoryType.Spa_Mask:
                case AssetCategoryType.Spa_Concealer:
                    if (pStart)
                    {
                        if (!GetComponent<AudioSource>().isPlaying)
                            GetComponent<AudioSource>().Play();
                    }
                    else if (!pStart)
                    {
                        GetComponent<AudioSource>().Stop();
                    }
                    break;
            }
        }

        #endregion 音效处理
    }
}
