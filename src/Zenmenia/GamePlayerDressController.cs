/*
 * Builds and tracks the dressable doll characters, and caches downloaded asset bundles for them.
 * CreateMainCharacter and GetCharacterControllerByName both go through CreateNewCharaterTrans.
 * That method loads the doll prefab, fits a collider and a controller, announces the doll on
 * initCharacterSignal and registers it by name in dicCharacters, replacing any old entry. The last
 * registered controller becomes mCurCharacterController, and the category and color signals hooked
 * in OnRegister recolor its dressup asset for the last selected category. The asset-bundle region
 * keeps a pending list and a static cache keyed by URL plus version, so coroutines asking for the
 * same bundle share one download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.command.api;

namespace TabTale.Zenmenia
{
    public class GamePlayerDressController : GameView
    {
        //挂在最顶级的组件应该有的脚本

        [Inject]
        public InitCharacterSignal initCharacterSignal { get; set; }

        [Inject]
        public RequestAddClothGroupSignal requestClothSignal { get; set; }

        [Inject]
        public UICategoryButtonSelectSignal categoryButtonSelectSignal { get; set; }

        [Inject]
        public ChangeColorSignal changeColorSignal { get; set; }

        public GameObject skinnedParticleEffectPrefab;

        //主角模型脚本组件
        public Transform mCharacterTrans { get; set; }

        public GameCharacterController mCharacterController { get; set;}

        public Transform mCharacterRootTrans { get ; set; }

        public Transform mCurCharacterTrans { get; set; }

        public GameCharacterController mCurCharacterController { get; set; }

        /// <summary>
        /// Set on the first CreateMainCharacter call and never cleared in this class, so each
        /// instance builds its main character once.
        /// </summary>
        private bool mIsUpdatedCharacterDress;

        protected override void OnRegister()
        {
            base.OnRegister();
            // dicAssetBundleRefs is static and shared by all instances, so this assignment
            // replaces the whole cache with an empty map whenever any instance registers.
            dicAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
            listDownloadTask = new List<string>();
            listDownloadId = new List<string>();

            dicCharacters = new Dictionary<string, GameCharacterController>();

            // Both listeners added here are removed in OnUnRegister; keep the two lists in step or
            // a destroyed view stays subscribed.
            categoryButtonSelectSignal.AddListener(OnDressupItemsCreateEvent);

            changeColorSignal.AddListener(OnChangeSkinnedMRColor);
        }

        protected override void OnUnRegister()
        {
            categoryButtonSelectSignal.RemoveListener(OnDressupItemsCreateEvent);

            changeColorSignal.RemoveListener(OnChangeSkinnedMRColor);
            base.OnUnRegister();
        }

        /// <summary>
        /// 生成主角色
        /// </summary>
        /// <returns></returns>
        public GameCharacterController CreateMainCharacter(bool pLoadBasicDress = true)
        {
            // A second call returns the existing controller and ignores pLoadBasicDress, so the
            // basic dress request is sent at most once.
            if (mIsUpdatedCharacterDress)
                return mCharacterController;
            
            mIsUpdatedCharacterDress = true;

            // Goes through the shared factory, so the main character is also the entry
            // "MainCharacter" in dicCharacters and becomes the current controller.
            mCharacterController = CreateNewCharaterTrans("MainCharacter", DressPersonType.coco, 0);
            mCharacterTrans = mCharacterController.transform;
            mCharacterRootTrans = mCharacterTrans.parent;
            // The root is the "_Parent" object made by CreateNewCharaterTrans; marking it keeps
            // the doll and its children alive across scene loads.
            DontDestroyOnLoad(mCharacterRootTrans.gameObject);

            if (pLoadBasicDress)
            {
                // The name passed here must match the dictionary key used above so the cloth
                // handler can find this character.
                requestClothSignal.Dispatch("MainCharacter", GameDressGroup.Basic);
            }

            return mCharacterController;
        }

        string mDollPrefabName = "doll";

        public GameCharacterController CreateNewCharaterTrans(string pCharacterName, DressPersonType pPersonType = DressPersonType.coco, int pIndex = 0)
        {
            // Loads the prefab named by mDollPrefabName from a Resources folder and clones it;
            // each call makes a new doll.
            Transform dollTrans = (Instantiate(Resources.Load(mDollPrefabName, typeof(GameObject))) as GameObject).transform;
            if (dollTrans == null)
            {
                Debug.LogError("Target Bone is NULL !!");
            }

            // The placeholder name is overwritten on the next line, so the root ends up named, for
            // example, "MainCharacter_Parent".
            Transform rootTrans = new GameObject("SceneRootTrans").transform;
            rootTrans.name = pCharacterName + "_Parent";

            dollTrans.SetParent(rootTrans);

            CapsuleCollider capsuleCollider = dollTrans.GetComponent<CapsuleCollider>();
            if (capsuleCollider == null)
            {
                capsuleCollider = dollTrans.gameObject.AddComponent<CapsuleCollider>();
            }
            // A trigger collider reports overlaps but does not push other bodies. With center y
            // 0.032 and height 0.065, the capsule spans about -0.0005 to 0.0645 in local y.
            capsuleCollider.isTrigger = true;
            capsuleCollider.center = Vector3.up * 0.032f;
            capsuleCollider.radius = 0.012f;
            capsuleCollider.height = 0.065f;

            GameCharacterController tempCharacterController = dollTrans.GetComponent<GameCharacterController>();
            if (tempCharacterController == null)
            {
                tempCharacterController = dollTrans.gameObject.AddComponent<GameCharacterController>();
            }

            CocoCharacterData tempData = new CocoCharacterData();
            tempData.targetPersonName = pCharacterName;
            tempData.targetPersonIndex = pIndex;
            tempData.targetPersonType = pPersonType;
            tempData.targetBoneTrans = dollTrans;

            // Listeners such as GamePlayerShadowController compare targetBoneTrans with their own
            // transform to pick out this doll, so the dispatch must come after the doll exists and
            // is parented.
            initCharacterSignal.Dispatch(tempData);
            mCurCharacterTrans = dollTrans;
            // Registering last means any older character with the same name is destroyed only
            // after the new one is built.
            AddCharacterController(pCharacterName, tempCharacterController);
            return tempCharacterController;
        }

        /// <summary>
        /// 显示或隐藏所有的角色（适用于有主角和NPC的时候）
        /// </summary>
        /// <param name="pStatus"></param>
        public void ShowOrHideCharacters(bool pStatus)
        {
            // Reaches only characters registered by name; a doll that has been replaced is no
            // longer in the dictionary.
            foreach (GameCharacterController controller in dicCharacters.Values)
            {
                controller.ShowOrHideCharacter(pStatus);
            }
        }

        private Dictionary<string, GameCharacterController> dicCharacters;

        void AddCharacterController(string pName, GameCharacterController pController)
        {
            // Replaces rather than throws on a duplicate name, because Dictionary.Add would fail
            // on an existing key.
            RemoveCharacterController(pName);
            dicCharacters.Add(pName, pController);
            // Every new character becomes the target of color changes, even when the main
            // character already exists.
            mCurCharacterController = pController;
        }

        public void RemoveCharacterController(string pName)
        {
            if (dicCharacters.ContainsKey(pName))
            {
                Debug.LogWarning("Target name [ " + pName + " ] exist ! Replace it !");
                // Only the doll object is destroyed; its "_Parent" root object stays in the scene.
                GameCharacterController target = dicCharacters[pName];
                target.ClearDressupStatusRef();
                if (target != null)
                    Destroy(target.gameObject);
                dicCharacters.Remove(pName);
                return;
            }

            Debug.LogWarning("Target name is not exist !");
        }

        public GameCharacterController GetCharacterControllerByName(string pName = "MainCharacter")
        {
            if (dicCharacters.ContainsKey(pName))
            {
                return dicCharacters[pName];
            }

            // A missing name creates a new doll, which also becomes mCurCharacterController as a
            // side effect of this lookup.
            return CreateNewCharaterTrans(pName, DressPersonType.coco, 0);
        }

        public void MakeCharacterFaceToCamera(Transform pTargetCameraTrans = null, Transform pTargetTrans = null)
        {
        }

        public void SaveMainCharacterClothRecord()
        {
            // Does nothing until CreateMainCharacter has run.
            if (mCharacterController == null)
                return;

            mCharacterController.SaveClothRecord();


        }

        AssetCategoryType mCurCategoryType;
        AssetCategoryType mCurDressupCategoryType;

        /// <summary>
        /// Dressup的Item生成之后，
        /// 改变下它其中默认的类型；
        /// 不然有时候修改会出问题；
        /// </summary>
        /// <param name="pTargetData"></param>
        private void OnDressupItemsCreateEvent(CocoUICategoryData pTargetData)
        {
            // Only the first category of the selection is kept; an empty assetCategoryTypes array
            // makes this index throw.
            mCurCategoryType = pTargetData.assetCategoryTypes[0];

            mCurDressupCategoryType = pTargetData.assetCategoryTypes[0];
        }

        private void OnChangeSkinnedMRColor(Color pTargetColor)
        {
            if (mCurCharacterController == null)
                return;

            // Looks up the asset worn in the last selected category; ChangeTargetMRColor returns
            // early when the result is null.
            CocoAssetData data = mCurCharacterController.GetDressupStatusRef(mCurDressupCategoryType);

            ChangeTargetMRColor(data, pTargetColor);
        }

        private void ChangeTargetMRColor(CocoAssetData pTargetAssetData, Color pTargetColor)
        {
            if (pTargetAssetData == null)
            {
                return;
            }

            foreach (var smr in pTargetAssetData.targetSMRs)
            {
                // Renderer.materials gives this renderer its own material instances, so the color
                // change does not reach other renderers sharing the material.
                Material[] mats = smr.materials;
                foreach (Material mat in mats)
                {
                    // Shaders that expose _Discolor take the tint there; any other shader gets it
                    // on its main _Color.
                    if (mat.HasProperty("_Discolor"))
                        mat.SetColor("_Discolor", pTargetColor);
                    else
                        mat.SetColor("_Color", pTargetColor);
                }
            }
        }

        public Color GetTargetColorByColorType(AssetColorType pTargetColorType)
        {
            // White is the fallback start value. The Default case keeps white but sets alpha to 0,
            // and unlisted types return Color.clear, which is black with alpha 0.
            Color returnColor = Color.white;

            switch (pTargetColorType)
            {
                case AssetColorType.Color_Blue:
                    returnColor = new Color(0, 30.0f / 255.0f, 1, 1);
                    break;
                case AssetColorType.Color_Blue1:
                    returnColor = new Color(1.0f / 255.0f, 244.0f / 255.0f, 1, 1);
                    break;
                case AssetColorType.Color_Red:
                    // Components are 0–255 values scaled to 0–1; for example 252/255 ≈ 0.988,
                    // 18/255 ≈ 0.071 and 43/255 ≈ 0.169.
                    returnColor = new Color(252.0f / 255.0f, 18.0f / 255.0f, 43.0f / 255.0f, 1);
                    break;
                case AssetColorType.Color_Green:
                    returnColor = new Color(15.0f / 255.0f, 255.0f / 255.0f, 45.0f / 255.0f, 1);
                    break;
                case AssetColorType.Color_Purple:
                    returnColor = new Color(147.0f / 255.0f, 18.0f / 255.0f, 252.0f / 255.0f, 1);
                    break;
                case AssetColorType.Color_Yellow:
                    returnColor = new Color(150.0f / 255.0f, 50.0f / 255.0f, 0, 1);
                    break;
                case AssetColorType.Default:
                    returnColor.a = 0;
                    break;
                default:
                    returnColor = Color.clear;
                    break;
            }

            return returnColor;
        }

        #region Model download and Manage

        /// <summary>
        /// Keyed by URL followed by the version number, so the same URL at versions 1 and 2 gives
        /// two separate entries.
        /// </summary>
        private static Dictionary<string, AssetBundleRef> dicAssetBundleRefs;

        /// <summary>
        /// Keys of bundles whose download has started and not yet finished or failed.
        /// </summary>
        private List<string> listDownloadTask;

        /// <summary>
        /// Caller ids of pending downloads. On success, an id stays in this list for one more frame
        /// after its bundle is cached.
        /// </summary>
        private List<string> listDownloadId;

        public string assetBundlePath
        {
            get
            {
                string path = ((Application.platform == RuntimePlatform.Android) ? string.Empty : "file://");

                string androidPath = "/assetbundles_android";

                return path + Application.streamingAssetsPath + androidPath + "/models/";
            }
        }

        public AssetBundle GetAssetBundle(string targetUrl, int targetVersion)
        {
            string keyName = targetUrl + targetVersion.ToString();
            if (dicAssetBundleRefs.ContainsKey(keyName))
            {
                // Returns null for a bundle that was never downloaded or has been unloaded;
                // callers should run DownloadAssetBundle first.
                return dicAssetBundleRefs[keyName].assetBundle;
            }
            return null;
        }

        public bool AllDownloadTaskFinished
        {
            // True only when no download is pending, failed ones included after they are removed.
            get { return listDownloadTask.Count == 0; }
        }

        public List<string> GetListDownloadIds
        {
            get { return listDownloadId; }
        }

        public IEnumerator DownloadAssetBundle(string pId,string pUrl, int pVersion)
        {
            string keyName = pUrl + pVersion.ToString();
            // A second request for a pending key waits frame by frame until the first coroutine
            // removes the key, then ends. The caller then reads the result through GetAssetBundle,
            // which returns null if that download failed.
            if (listDownloadTask.Contains(keyName))
            {
                yield return new WaitForEndOfFrame();
                while (listDownloadTask.Contains(keyName))
                {
                    yield return new WaitForEndOfFrame();
                }
                yield break;
            }
            else if (!dicAssetBundleRefs.ContainsKey(keyName))
            {
                listDownloadTask.Add(keyName);
                listDownloadId.Add(pId);

            }
            // A bundle that is already cached ends the coroutine here without touching the lists.
            if (dicAssetBundleRefs.ContainsKey(keyName))
                yield break;
            // Unity reuses its disk cache when the same URL and version were fetched before, and
            // downloads otherwise.
            using (WWW www = WWW.LoadFromCacheOrDownload(pUrl, pVersion))
            {
                yield return www;
                if (www.error != null)
                {
                    // On failure both list entries are removed, so later calls retry the download
                    // instead of waiting forever.
                    Debug.LogError("WWW download : " + www.error);
                    listDownloadTask.Remove(keyName);
                    listDownloadId.Remove(pId);
                    yield break;
                }
                AssetBundleRef abRef = new AssetBundleRef(pUrl, pVersion);
                abRef.assetBundle = www.assetBundle;
                dicAssetBundleRefs.Add(keyName, abRef);

                // Removing the key releases any coroutines waiting on this bundle; by then the
                // bundle is already in the cache.
                listDownloadTask.Remove(keyName);
              

                // The id is kept for one more frame before it is removed.
                yield return new WaitForEndOfFrame();

                listDownloadId.Remove(pId);
            }
        }

        public void Unload(string pUrl, int pVersion,bool allObjects = false )
        {
            string keyName = pUrl + pVersion.ToString();
            if (dicAssetBundleRefs.ContainsKey(keyName))
            {
                AssetBundleRef abRef = dicAssetBundleRefs[keyName];
                // With allObjects false, assets already loaded from the bundle stay alive; with
                // true they are destroyed as well. Unknown keys are ignored.
                abRef.assetBundle.Unload(allObjects);
                abRef.assetBundle = null;
                dicAssetBundleRefs.Remove(keyName);
            }
        }

        public IEnumerator UnloadByCoro(string pUrl, int pVersion, bool allObjects = false)
        {
            // Waits until the end of the frame, so objects still drawn this frame are not unloaded
            // under them.
            yield return new WaitForEndOfFrame();
            string keyName = pUrl + pVersion.ToString();
            if (dicAssetBundleRefs.ContainsKey(keyName))
            {
                AssetBundleRef abRef = dicAssetBundleRefs[keyName];
                abRef.assetBundle.Unload(allObjects);
                abRef.assetBundle = null;
                dicAssetBundleRefs.Remove(keyName);
            }
        }

        /// <summary>
        /// Pairs a loaded bundle with the URL and version it was requested by.
        /// </summary>
        class AssetBundleRef
        {
            public AssetBundle assetBundle = null;
            public int version;
            public string url;
            public AssetBundleRef(string pUrl, int pVersion)
            {
                url = pUrl; version = pVersion;
            }
        };

        #endregion

    }

}
