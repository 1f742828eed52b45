/*
 * Holds the game's shared runtime state and fixed lookup tables in one object. These cover scene
 * names and store product ids, the per-scene menu layout for dress-up, makeup and spa, cover-shoot
 * photo slots, preset character looks, spa positions and step order, and T-show animation names,
 * dance buttons and scores. The constructor fills the tables by calling the Init methods in a set
 * order. After that, callers mostly read through lookups that return an empty string, an empty
 * collection or a fallback on a missing key. The cover, photo and T-show score setters dispatch
 * through [Inject] signals, so those must be assigned before the setters run. Some state carries
 * across calls: recent T-show stages, the last dance button indices, the pending phone message and
 * a static makeup record.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Not static, so each instance has its own tables, except listRecordMakupItemData. The
    /// constructor leaves the injected properties unset, so anything that dispatches a signal or
    /// reads recordStateModel needs injection to have happened first.
    /// </summary>
    public class GameData
    {
        /// <summary>
        /// Maps a character animation name to a single audio key. Names that are not listed have no
        /// audio, and the two lookup methods below handle that case without throwing.
        /// </summary>
        Dictionary <string, string> dicCharacterAnimAudio;
        /// <summary>
        /// Menu categories for every scene in one flat list, ordered Dress, Mall, Haute, MakeUp,
        /// Spa. Callers filter by targetSceneId, so the order within a scene is the order in which
        /// categories are added.
        /// </summary>
        List<CocoUICategoryData> mSceneUIBigCategoryGroup;		    

        /// <summary>
        /// Public fields read and written by other code. This class only declares them.
        /// </summary>
        public bool processNewCategoryItem;
        public CocoUICategoryData lastSceneUICategoryData;

        public double giftTime = 6;

        /// <summary>
        /// Static, so one map is shared by every GameData instance and survives a new instance
        /// being made. It holds at most one recorded item per category type, because
        /// AddRecordMakupItemData replaces any existing entry.
        /// </summary>
        static Dictionary<AssetCategoryType, CocoAssetData> listRecordMakupItemData = new Dictionary<AssetCategoryType, CocoAssetData>();
        /// <summary>
        /// Ids of items whose rewarded-video get button has already been recorded.
        /// AddRvGetButtonDatas keeps the list free of duplicates.
        /// </summary>
        List<string> listRvGetButtonDatas;

        /// <summary>
        /// The current cover and photo selection. The public properties below dispatch a signal on
        /// change, while the init and reset methods write these fields directly and send no signal.
        /// </summary>
        CoverIndex mCurSelectCoverIndex;
        PhotoIndex mCurSelectPhotoIndex;
        /// <summary>
        /// The cover resource path and the cover tracking label are both keyed by CoverIndex, and
        /// only the three indices added in initCoverShootData exist. The getters use the indexer,
        /// so any other index throws KeyNotFoundException.
        /// </summary>
        Dictionary <CoverIndex, string> mCoverName;
        Dictionary <PhotoIndex, CoverPhotoAttribute> mPhotos;
        /// <summary>
        /// Analytics label per cover. getCurSelectCoverFlurryName returns it for the current
        /// selection.
        /// </summary>
        Dictionary <CoverIndex, string> mCoverShootFlurryName;
        Dictionary<GameSceneId, string> targetSceneName;

        /// <summary>
        /// Store product identifier strings per GameProductId. They are fixed at construction and
        /// exposed both by lookup and as the whole dictionary.
        /// </summary>
        Dictionary<GameProductId, string> dicGameProductIds;
        /// <summary>
        /// Maps a scene to the product its mini store sells. Several dress-related scenes share one
        /// product.
        /// </summary>
        Dictionary<GameSceneId, GameProductId> sceneIdMappingProductId;

        /// <summary>
        /// Prices start empty and are filled at runtime through AddProductPrice. The first price
        /// stored for a product is kept.
        /// </summary>
        Dictionary<GameProductId, string> dicGameProductPrices;

        /// <summary>
        /// Candidate dress codes that RandromPropertys picks from.
        /// </summary>
        DressCode[] mDressCodes;
        /// <summary>
        /// Raw style names chosen by RandromPropertys. They stay null until it runs, and the
        /// localized getters call ToLower on them.
        /// </summary>
        string mCurMasterProperty;
        string mCurDeputyProperty;
        /// <summary>
        /// Pending phone message. The curMsg setter decides whether a new value replaces it, and
        /// useCurMsg consumes it.
        /// </summary>
        PhoneMsgType _CurMsg;

        /// <summary>
        /// Recently used T-show stage scene names, oldest first. GetTShowSceneName appends one per
        /// call and trims the list so a stage is not repeated too soon.
        /// </summary>
        ArrayList EnterTShowArr = new ArrayList();

        /// <summary>
        /// RateusSceneList is only cleared in this class. The limit is a plain public value for
        /// other code to compare against.
        /// </summary>
        public int rateusSceneNumberLimit = 3; //场景次数限制数值；
        public List<GameSceneId> RateusSceneList = new List<GameSceneId>();//场景列表限制；

        public List<CocoAssetData> listPhotoImageData;
        public bool firstEnterDance;

        /// <summary>
        /// Each Init method builds its own tables. Only InitSpaData has an internal order
        /// constraint, and no Init method uses the injected properties.
        /// </summary>
        public GameData()
        {     
            // Products go first, but nothing later depends on them. The calls only fill
            // dictionaries and lists.
            InitProductsData();
            InitSceneData();
            InitSceneUIData();
            initCoverShootData();
            initTShowData();
    		InitRoleData();   

            // InitSpaData must assign mRandPimplePos before it calls InitSpaToolsData, which
            // copies from that array. The constructor keeps that order by leaving the whole
            // sequence inside InitSpaData.
            InitSpaData();  
            InitPhotoStudioData();
            InitMesssageData();      

            InitDressCodesData();

            // Audio mappings are filled last. No other Init method reads them.
            InitAudioData();
        }
        /// <summary>
        /// Adds each animation name once. Adding the same key twice would throw ArgumentException,
        /// so every key must stay unique when entries are added.
        /// </summary>
        void InitAudioData()
        {
            dicCharacterAnimAudio = new Dictionary<string, string>();
            dicCharacterAnimAudio.Add("clothes01", "2.01");
            dicCharacterAnimAudio.Add("clothes02", "2.02");
            dicCharacterAnimAudio.Add("clothes03", "2.03");
            dicCharacterAnimAudio.Add("clothes04", "2.04");
            dicCharacterAnimAudio.Add("clothes05", "2.05");
            dicCharacterAnimAudio.Add("photo01", "2.06");
            dicCharacterAnimAudio.Add("photo02", "2.07");
            dicCharacterAnimAudio.Add("photo03", "2.08");
            dicCharacterAnimAudio.Add("face_happylook", "2.21");
            dicCharacterAnimAudio.Add("face_sing", "2.22");
            dicCharacterAnimAudio.Add("face_no", "2.23");
            dicCharacterAnimAudio.Add("face_look", "2.24");
            dicCharacterAnimAudio.Add("face_see", "2.25");
            dicCharacterAnimAudio.Add("face_hi", "2.26");
            dicCharacterAnimAudio.Add("face_perfume", "2.27");
            dicCharacterAnimAudio.Add("face_stream", "2.28");
            dicCharacterAnimAudio.Add("face_pain", "2.29");
            dicCharacterAnimAudio.Add("face_nod", "2.30");
        }
        /// <summary>
        /// Returns a list with zero or one element. For example, "face_sing" yields a one-item list
        /// with its audio key, and an unknown name yields an empty list rather than null.
        /// </summary>
        public List<string> GetCharacterAnimAudioList(string pTargetAnimName)
        {
            List<string> retList = new List<string>();
            if (dicCharacterAnimAudio.ContainsKey(pTargetAnimName))
            {
                retList.Add(dicCharacterAnimAudio[pTargetAnimName]);
            }

            return retList;
        }
        /// <summary>
        /// Single-value form of the lookup above. A missing name gives string.Empty, so callers can
        /// test for empty instead of catching an exception.
        /// </summary>
        public string GetCharacterAnimAudio(string pTargetAnimName)
        {
            return dicCharacterAnimAudio.ContainsKey(pTargetAnimName)?dicCharacterAnimAudio[pTargetAnimName]:string.Empty;
        }

#region Map场景UI

        /// <summary>
        /// Returns the live list, not a copy, so any change a caller makes is seen by every other
        /// reader.
        /// </summary>
        public List<CocoUICategoryData> SceneUIBigCategoryGroup
        {
            get { return mSceneUIBigCategoryGroup; }
        }
      
        /// <summary>
        /// Builds the category list and also resets listRvGetButtonDatas. Calling it again would
        /// clear the recorded rewarded-video ids.
        /// </summary>
        void InitSceneUIData()
        {
            // The rewarded-video id list is created here, so AddRvGetButtonDatas and
            // GetExistRvButtonData depend on this method having run.
            listRvGetButtonDatas = new List <string>();
            mSceneUIBigCategoryGroup = new List<CocoUICategoryData>();

            // One variable is reused. Each block makes a new CocoUICategoryData before setting it,
            // so list entries never share an object.
            CocoUICategoryData uiData;

            // Dress-scene categories use 100x150 grid cells with 20 units of vertical spacing.
            // Full-body categories keep the character at the origin, with the camera at (-0.18,
            // 0.56, 1.25).
            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Dress;
            uiData.categoryName = "Dressup_Dress";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Dress";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Dress};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);
					
            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Dress;
            uiData.categoryName = "Dressup_Tops";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Tops";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Tops};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Dress;
            uiData.categoryName = "Dressup_Bottoms";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Bottoms";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Bottoms};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            // Hair and accessories move the camera to (-0.05, 0.56, 0.4) and lower the character
            // by 0.06. This frames the head instead of the full body.
            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Dress;
            uiData.categoryName = "Dressup_Hair";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Hair";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Hair};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.05f, 0.56f, 0.4f);
            uiData.characterPos = new Vector3(0,-0.06f,0);
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);
					
            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Dress;
            uiData.categoryName = "Dressup_Shoes";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Shoes";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Shoes};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            // One menu category covers four asset types: earrings, glasses, necklaces and gloves.
            // It uses the accessories prefab, so a lookup by any of those types can land on this
            // entry.
            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Dress;
            uiData.categoryName = "Dressup_Earring";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Accessories";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Earring, AssetCategoryType.Dressup_Glasses, AssetCategoryType.Dressup_Necklace, AssetCategoryType.Dressup_Gloves} ;
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.05f, 0.56f, 0.4f);
            uiData.characterPos = new Vector3(0,-0.06f,0);
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
			uiData.targetSceneId = GameSceneId.Dress;
            uiData.categoryName = "Dressup_Socks";
			uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Socks";						
			uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Socks};
			uiData.itemGrideCellVec = new Vector2(100f, 150f);								
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);


            // The Mall categories repeat the Dress layout and prefabs with only the scene id and
            // category names changed. A layout change made in one scene is not carried over to the
            // other.
            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Mall;
            uiData.categoryName = "Mall_Dress";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Dress";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Dress};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Mall;
            uiData.categoryName = "Mall_Tops";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Tops";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Tops};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);


            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Mall;
            uiData.categoryName = "Mall_Bottoms";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Bottoms";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Bottoms};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Mall;
            uiData.categoryName = "Mall_Hair";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Hair";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Hair};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.05f, 0.56f, 0.4f);
            uiData.characterPos = new Vector3(0,-0.06f,0);
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Mall;
            uiData.categoryName = "Mall_Shoes";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Shoes";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Shoes};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Mall;
            uiData.categoryName = "Mall_Earring";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Accessories";
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Earring, AssetCategoryType.Dressup_Glasses, AssetCategoryType.Dressup_Necklace, AssetCategoryType.Dressup_Gloves} ;
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.05f, 0.56f, 0.4f);
            uiData.characterPos = new Vector3(0,-0.06f,0);
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Mall;
            uiData.categoryName = "Mall_Socks";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Socks";						
            uiData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Socks};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);								
            uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            // The Haute categories match Mall except for the item button prefab, which is the
            // Hautedressup variant.
            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Haute;
            uiData.categoryName = "Haute_Dress";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Dress";
            uiData.itemPrefabName = "UIPrefabs/Hautedressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Dress};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Haute;
            uiData.categoryName = "Haute_Tops";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Tops";
            uiData.itemPrefabName = "UIPrefabs/Hautedressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Tops};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);


            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Haute;
            uiData.categoryName = "Haute_Bottoms";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Bottoms";
            uiData.itemPrefabName = "UIPrefabs/Hautedressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Bottoms};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Haute;
            uiData.categoryName = "Haute_Hair";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Hair";
            uiData.itemPrefabName = "UIPrefabs/Hautedressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Hair};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.05f, 0.56f, 0.4f);
            uiData.characterPos = new Vector3(0,-0.06f,0);
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Haute;
            uiData.categoryName = "Haute_Shoes";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Shoes";
            uiData.itemPrefabName = "UIPrefabs/Hautedressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Shoes};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Haute;
            uiData.categoryName = "Haute_Earring";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Accessories";
            uiData.itemPrefabName = "UIPrefabs/Hautedressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Earring, AssetCategoryType.Dressup_Glasses, AssetCategoryType.Dressup_Necklace, AssetCategoryType.Dressup_Gloves} ;
            uiData.itemGrideCellVec = new Vector2(100f, 150f);
            uiData.itemGrideSpace = Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.05f, 0.56f, 0.4f);
            uiData.characterPos = new Vector3(0,-0.06f,0);
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Haute;
            uiData.categoryName = "Haute_Socks";
            uiData.categoryPrefabName = "UIPrefabs/Dressup_Category_Socks";						
            uiData.itemPrefabName = "UIPrefabs/Hautedressup_Item_button";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Dressup_Socks};
            uiData.itemGrideCellVec = new Vector2(100f, 150f);								
            uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.18f, 0.56f, 1.25f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(uiData);

			#region MakeUp
			// Makeup categories use wider 164x150 cells and a close face camera. Eyebrow, eyelash
			// and eye colour use the click item prefab, while shadow, lipstick, gloss, eyeline and
			// cheek use the drag item prefab.
			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_Eyebrow";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeBrow";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_Eyebrow};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);

			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_EyeShadow";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeShadow";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_EyeShadow};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);

			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_Lipstick";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_Lipstick";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_Lipstick};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);

			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_Lipgloss";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_Lipgloss";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_Lipgloss};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);

			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_Eyelash";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeLash";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_Eyelash};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);

			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_Eyeline";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeLine";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_Eyeline};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);

			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_Eyecolor";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeColor";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_Eyecolor};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);

			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_Cheek";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_Cheek";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_Cheek};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);

			// The painting category has its own item prefab. Its camera position matches the value
			// GetCategoryTypeCamPos returns for Makeup_Painting.
			uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.MakeUp;
			uiData.categoryName = "Makeup_Painting";
			uiData.categoryPrefabName = "UIPrefabs/Makeup_Category_Paintting";
			uiData.itemPrefabName = "UIPrefabs/Makeup_Painting_Item_Prefab";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Makeup_Painting};
			uiData.itemGrideCellVec =  new Vector2(164f, 150f);
			uiData.itemGrideSpace =  Vector2.up * 20f;
            uiData.cameraPos = new Vector3(-0.0026f, 0.06f, 0.019f);
            uiData.characterPos = Vector3.zero;
            uiData.canChangeColor = false;
			mSceneUIBigCategoryGroup.Add(uiData);
			#endregion


			#region Spa
            // Spa categories set only the scene, the name, the category prefab and the asset type.
            // Item prefab, grid, camera, character position and colour flag keep whatever
            // CocoUICategoryData holds by default.
            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Spa;
			uiData.categoryName = "Spa_Cleanser";
			uiData.categoryPrefabName = "UIPrefabs/Spa_Category_Cleanser";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Spa_Cleanser};
			mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Spa;
			uiData.categoryName = "Spa_Mask";
			uiData.categoryPrefabName = "UIPrefabs/Spa_Category_Mask";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Spa_Mask};
			mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Spa;
			uiData.categoryName = "Spa_Pimple";
			uiData.categoryPrefabName = "UIPrefabs/Spa_Category_Pimple";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Spa_Pimple};
			mSceneUIBigCategoryGroup.Add(uiData);


            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Spa;
			uiData.categoryName = "Spa_Nosestrip";
			uiData.categoryPrefabName = "UIPrefabs/Spa_Category_Nosestrip";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Spa_Nosestrip};
			mSceneUIBigCategoryGroup.Add(uiData);


            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Spa;
			uiData.categoryName = "Spa_Steam";
			uiData.categoryPrefabName = "UIPrefabs/Spa_Category_Steam";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Spa_Steam};
					mSceneUIBigCategoryGroup.Add(uiData);


            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Spa;
			uiData.categoryName = "Spa_Pouch";
			uiData.categoryPrefabName = "UIPrefabs/Spa_Category_Pouch";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Spa_Pouch};
			mSceneUIBigCategoryGroup.Add(uiData);


            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Spa;
			uiData.categoryName = "Spa_Concealer";
			uiData.categoryPrefabName = "UIPrefabs/Spa_Category_Concealer";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Spa_Concealer};
					mSceneUIBigCategoryGroup.Add(uiData);

            uiData = new CocoUICategoryData();
            uiData.targetSceneId = GameSceneId.Spa;
			uiData.categoryName = "Spa_Perfume";
			uiData.categoryPrefabName = "UIPrefabs/Spa_Category_Perfume";
            uiData.assetCategoryTypes = new AssetCategoryType[]{ AssetCategoryType.Spa_Perfume};
			mSceneUIBigCategoryGroup.Add(uiData);
			#endregion
        }
       
        /// <summary>
        /// Returns a default close-up camera position for any category type. Eyebrow, eye colour,
        /// eyelash and painting get the slightly different vector that their menu entries also use,
        /// and every other type gets the default.
        /// </summary>
        public UnityEngine.Vector3 GetCategoryTypeCamPos(AssetCategoryType pTargetType)
        {
            // The default applies to every type not listed in the switch below, including
            // non-makeup types.
            Vector3 retVec = new Vector3(-0.0022f, 0.059f, 0.015f);

            switch (pTargetType)
            {
                case AssetCategoryType.Makeup_Eyebrow:
                case AssetCategoryType.Makeup_Eyecolor:
                case AssetCategoryType.Makeup_Eyelash:
                case AssetCategoryType.Makeup_Painting:
                    retVec = new Vector3(-0.0026f, 0.06f, 0.019f);
                    break;
            }


            return retVec;
        }


        /// <summary>
        /// Keeps one recorded item per category type. Removing first and then adding acts as an
        /// overwrite, so recording Makeup_Lipstick twice leaves only the second item.
        /// </summary>
        public void AddRecordMakupItemData(AssetCategoryType pType, CocoAssetData pData)
        {
            if (listRecordMakupItemData.ContainsKey(pType))
            {
                listRecordMakupItemData.Remove(pType);
            }

            listRecordMakupItemData.Add(pType, pData);
        }
        /// <summary>
        /// Removes by type alone. The item passed in is not compared, so any recorded item of that
        /// type is dropped, and a missing type does nothing.
        /// </summary>
        public void RemoveRecordMakupItemData(AssetCategoryType pType, CocoAssetData pData)
        {
            if (listRecordMakupItemData.ContainsKey(pType))
            {
                listRecordMakupItemData.Remove(pType);
            }
        }
        public string lastPaintingData{
            get;
            set;
        }

        /// <summary>
        /// Ignores an id that is already present, so repeated calls leave one entry. Contains is a
        /// linear search over the list.
        /// </summary>
        public void AddRvGetButtonDatas(string pTargetId)
        {
            if (listRvGetButtonDatas.Contains(pTargetId))
                return;

            listRvGetButtonDatas.Add(pTargetId);
        }

        /// <summary>
        /// True once AddRvGetButtonDatas has recorded the id in this instance. The list is rebuilt
        /// empty only by InitSceneUIData.
        /// </summary>
        public bool GetExistRvButtonData(string pTargetId)
        {
            return listRvGetButtonDatas.Contains(pTargetId);
        }
        #endregion

        /// <summary>
        /// The cover and photo setters dispatch through these injected signals. The properties must
        /// be assigned before those setters run, or the dispatch dereferences null.
        /// </summary>
        [Inject]
        public SelectCoverChangeSignal mSelectCoverChangeSingnal { get; set; }
        [Inject]
        public SelectPhotoChangeSignal mSelectPhotoChangeSingnal { get; set; }
        [Inject]
        public PhotoSpriteChangeSingnal mPhotoSpriteChangeSingnal { get; set; }

        /// <summary>
        /// Sets the starting selection to the first cover and no photo, then builds the cover and
        /// photo tables. The fields are written directly, so no change signals fire here.
        /// </summary>
        public void initCoverShootData()
        {
            mCurSelectCoverIndex = CoverIndex.Visionplay_ID;
            mCurSelectPhotoIndex = PhotoIndex.None;

            loadCoverShootData();

            // Cover resource paths are under CoverShoot. Each of the three covers gets a distinct
            // path and a distinct label below.
            mCoverName = new Dictionary<CoverIndex, string>();
            mCoverName.Add(CoverIndex.Visionplay_ID, "CoverShoot/photo_cover1");
            mCoverName.Add(CoverIndex.Ella_ID, "CoverShoot/photo_cover2");
            mCoverName.Add(CoverIndex.CocoBook_ID, "CoverShoot/photo_cover3");

            mCoverShootFlurryName = new Dictionary<CoverIndex, string>();
            mCoverShootFlurryName.Add(CoverIndex.Visionplay_ID, "Black_Magazine");
            mCoverShootFlurryName.Add(CoverIndex.Ella_ID, "Pink_Magazine");
            mCoverShootFlurryName.Add(CoverIndex.CocoBook_ID, "Blue_Magazine");
        
            // Creates one attribute object per photo slot. No slot is made for PhotoIndex.None, so
            // photo getters fail while no photo is selected.
            mPhotos = new Dictionary<PhotoIndex, CoverPhotoAttribute>();

            mPhotos.Add(PhotoIndex.Photo0_ID, new CoverPhotoAttribute( PhotoIndex.Photo0_ID ));  

            mPhotos.Add(PhotoIndex.Photo1_ID, new CoverPhotoAttribute( PhotoIndex.Photo1_ID ));  

            mPhotos.Add(PhotoIndex.Photo2_ID, new CoverPhotoAttribute( PhotoIndex.Photo2_ID ));  
        }


        public void loadCoverShootData()
        {
        }

        private void saveCurSelectCoverIndex()
        {

        }

        /// <summary>
        /// Setting the cover stores the new index, calls the save hook, then dispatches the signal
        /// with the stored value. Listeners therefore see the updated getter when they run.
        /// </summary>
        public CoverIndex CurSelectCoverIndex
        {
            get
            {
                return mCurSelectCoverIndex;
            }

            set
            {
                mCurSelectCoverIndex = value;
                saveCurSelectCoverIndex();

                mSelectCoverChangeSingnal.Dispatch(mCurSelectCoverIndex);
            }
        }

        /// <summary>
        /// Same store, save, then dispatch order as the cover property, using the photo signal.
        /// </summary>
        public PhotoIndex CurSelectPhotoIndex
        {
            get
            {
                return mCurSelectPhotoIndex;
            }

            set
            {
                mCurSelectPhotoIndex = value;
                saveCurSelectPhotoIndex();

                mSelectPhotoChangeSingnal.Dispatch(mCurSelectPhotoIndex);
            }
        }

        private void saveCurSelectPhotoIndex()
        {

        }

        /// <summary>
        /// Returns the resource path for the current cover. It uses the indexer, so a cover index
        /// not added in initCoverShootData throws KeyNotFoundException.
        /// </summary>
        public string getCurSelectCover()
        {
            return mCoverName[mCurSelectCoverIndex];
        }

        /// <summary>
        /// Returns the tracking label for the current cover, with the same three valid indices as
        /// getCurSelectCover.
        /// </summary>
        public string getCurSelectCoverFlurryName()
        {
            return mCoverShootFlurryName[mCurSelectCoverIndex];
        }

        public void setPhotoName( PhotoIndex pPhotoIndex, string pName )
        {
        }

        /// <summary>
        /// Updates the stored attributes of one photo slot, then signals listeners with the index
        /// and the sprite. The index must be Photo0, Photo1 or Photo2, since mPhotos has no other
        /// keys.
        /// </summary>
        public void setCoverPhotoAttribute(PhotoIndex pPhotoIndex, Sprite pPhotoSprite, string pPhotoPath)
        {
            mPhotos[pPhotoIndex].setAttribute(pPhotoIndex, pPhotoSprite, pPhotoPath);

            mPhotoSpriteChangeSingnal.Dispatch(pPhotoIndex, pPhotoSprite);
        }

        /// <summary>
        /// Reads the sprite of the currently selected photo. After initCoverShootData the selection
        /// is None, which is not a key in mPhotos, so a photo must be selected or reset first.
        /// </summary>
        public UnityEngine.Sprite getCurPhotoSprite()
        {
            return getPhotoSprite(mCurSelectPhotoIndex);
        }

        /// <summary>
        /// Returns whatever sprite setCoverPhotoAttribute last stored for the slot. After
        /// resetAttribute it returns whatever that leaves in place.
        /// </summary>
        public UnityEngine.Sprite getPhotoSprite(PhotoIndex pPhotoIndex)
        {
            return mPhotos[pPhotoIndex].PhotoSprite;
        }

        /// <summary>
        /// Returns the stored path of the currently selected photo slot, with the same None
        /// precondition as getCurPhotoSprite.
        /// </summary>
        public string getCurPhotoPath()
        {
            return mPhotos[mCurSelectPhotoIndex].PhotoPath;
        }

        /// <summary>
        /// Returns the selection to the first photo and the first cover and clears all three slots.
        /// Unlike initCoverShootData, the photo is set to Photo0_ID rather than None, so the photo
        /// getters work right after a reset. No signals are sent.
        /// </summary>
        public void resetCoverPhotoAttribute()
        {
            mCurSelectPhotoIndex = PhotoIndex.Photo0_ID;
            mCurSelectCoverIndex = CoverIndex.Visionplay_ID;

            mPhotos[PhotoIndex.Photo0_ID].resetAttribute();
            mPhotos[PhotoIndex.Photo1_ID].resetAttribute();
            mPhotos[PhotoIndex.Photo2_ID].resetAttribute();
        }
        /// <summary>
        /// Used by GetTShowSceneName to force a fixed stage on the first T-show visit, so it must
        /// be injected before a T-show scene name is requested.
        /// </summary>
        [Inject]
        public GameRecordStateModel recordStateModel{ get; set; }
        public bool AppIsNewInstalled { get; set; }

        /// <summary>
        /// Plain auto-properties for scene tracking. This class does not update them when a scene
        /// name is looked up.
        /// </summary>
        public GameSceneId currentSceneId { get; set; }
        public GameSceneId lastSceneId { get; set; }
        /// <summary>
        /// Maps each scene id to its scene name. TShow is listed, but GetSceneName never returns
        /// that entry because it sends TShow to the random stage picker.
        /// </summary>
        void InitSceneData()
        {
            targetSceneName = new Dictionary<GameSceneId, string>();
            targetSceneName.Add(GameSceneId.CoverPage,"CoverPage");
            targetSceneName.Add(GameSceneId.Map,"Map");
            targetSceneName.Add(GameSceneId.Dress,"Dressup");
            targetSceneName.Add(GameSceneId.MakeUp,"MakeUp");
            targetSceneName.Add(GameSceneId.Spa,"Spa");
            targetSceneName.Add(GameSceneId.PhotoStudio,"PhotoStudio");
            targetSceneName.Add(GameSceneId.TShow,"Model_T_Stage_01_01");
            targetSceneName.Add(GameSceneId.Home,"Home");
            targetSceneName.Add(GameSceneId.CoverShoot,"CoverShoot");
            targetSceneName.Add(GameSceneId.Haute,"Haute");
            targetSceneName.Add(GameSceneId.Mall,"Mall");
        }
        /// <summary>
        /// Unknown ids give string.Empty. For TShow the map value is computed but discarded, and
        /// each call both picks a stage and records it in EnterTShowArr, so the call is not a pure
        /// lookup.
        /// </summary>
        public string GetSceneName(GameSceneId pTargetSceneId)
        {
            string retSceneName = !targetSceneName.ContainsKey(pTargetSceneId)?string.Empty:targetSceneName[pTargetSceneId];
			
			if(pTargetSceneId == GameSceneId.TShow)
			{
                return GetTShowSceneName();
			}
			
			return retSceneName;
        }

        /// <summary>
        /// Draws one of four stage scenes, retrying until the draw is not in the recent list. The
        /// first T-show visit overrides the draw with a fixed stage, and the result is always
        /// appended to the recent list.
        /// </summary>
        string GetTShowSceneName()
        {
            string retSceneName = string.Empty;
            bool isRepeat = true;
            // Trace: with an empty list any draw is accepted. After three calls, three names are
            // recorded and the loop repeats until it draws the fourth. On the fifth call the list
            // holds four names, so the three oldest are dropped and only the fourth call's stage
            // is excluded.
            while(isRepeat)
            {
                // Unity's integer Random.Range excludes its upper bound, so randomId is 1 to 4 and
                // every case below is reachable.
                int randomId = UnityEngine.Random.Range(1,5);
                switch( randomId )
                {
                    case 1:
                    retSceneName = "Model_T_Stage_01_01";
                    break;
                    
                    case 2:
                    retSceneName = "Model_T_Stage_01_02";
                    break;
                    
                    case 3:
                    retSceneName = "Model_T_Stage_02_01";
                    break;
                    
                    case 4:
                    retSceneName = "Model_T_Stage_02_02";
                    break;
                }
                
                // The list is trimmed here, before the membership test. A full list of four
                // therefore shrinks to its newest entry, and that entry alone blocks a repeat.
                if (EnterTShowArr.Count >= 4)
                {
                    EnterTShowArr.RemoveAt(0);
                    EnterTShowArr.RemoveAt(0);
                    EnterTShowArr.RemoveAt(0);
                }
                if (!EnterTShowArr.Contains(retSceneName))
                {
                    isRepeat = false;
                }
            }
            
           // The forced first-visit stage is applied after the loop, so it can be the same as a
           // stage already in the recent list.
           if(recordStateModel.firstEnterScene(GameSceneId.TShow))
           {
               retSceneName = "Model_T_Stage_02_02";
           }

           // Records the stage actually returned, including the forced one, so it counts against
           // the next draws.
           EnterTShowArr.Add(retSceneName);

            return retSceneName;
        }

        /// <summary>
        /// Fills the product identifier table and the scene-to-product map and creates the empty
        /// price table. Dress, Mall and MakeUp all map to the same DressupItem product.
        /// </summary>
        void InitProductsData()
        {
            dicGameProductIds = new Dictionary<GameProductId, string>();

            dicGameProductIds.Add(GameProductId.DressupItem, "com.zenmenia.cocosupermodel.items");
            dicGameProductIds.Add(GameProductId.FashionShow,"com.zenmenia.cocosupermodel.fashion.show");
            dicGameProductIds.Add(GameProductId.FullVersion,"com.zenmenia.cocosupermodel.fullversion");
            dicGameProductIds.Add(GameProductId.HauteCouture,"com.zenmenia.cocosupermodel.dressup");
            dicGameProductIds.Add(GameProductId.NoAds,"com.zenmenia.cocosupermodel.noads");
            dicGameProductIds.Add(GameProductId.Photo,"com.zenmenia.cocosupermodel.photo");
            dicGameProductIds.Add(GameProductId.Spa,"com.zenmenia.cocosupermodel.spa");
            
            // Created empty so GetProductPrice and AddProductPrice work before any price has been
            // loaded.
            dicGameProductPrices = new Dictionary<GameProductId, string>();
            
            sceneIdMappingProductId = new Dictionary<GameSceneId, GameProductId>();

            sceneIdMappingProductId.Add(GameSceneId.Haute, GameProductId.HauteCouture);
            sceneIdMappingProductId.Add(GameSceneId.PhotoStudio, GameProductId.Photo);
            sceneIdMappingProductId.Add(GameSceneId.TShow, GameProductId.FashionShow);
            sceneIdMappingProductId.Add(GameSceneId.Spa, GameProductId.Spa);
            sceneIdMappingProductId.Add(GameSceneId.Dress, GameProductId.DressupItem);
            sceneIdMappingProductId.Add(GameSceneId.Mall, GameProductId.DressupItem);
            sceneIdMappingProductId.Add(GameSceneId.MakeUp, GameProductId.DressupItem);
        }

        /// <summary>
        /// Scenes without a mapping, such as Map or Home, fall back to the NoAds product instead of
        /// failing.
        /// </summary>
        public GameProductId SceneMiniStoreMappingProduct(GameSceneId pId)
        {
            return sceneIdMappingProductId.ContainsKey(pId)?sceneIdMappingProductId[pId]:GameProductId.NoAds;
        }

        /// <summary>
        /// TryGetValue does one lookup. Unknown products yield string.Empty.
        /// </summary>
        public string GetProductBundleIdentifier(GameProductId productId)
        {
            string retValue;
            if (dicGameProductIds.TryGetValue(productId, out retValue))
            {
                return retValue;
            }

            return string.Empty;
        }
        /// <summary>
        /// Exposes the live dictionary, so a caller that edits it changes what
        /// GetProductBundleIdentifier returns.
        /// </summary>
        public Dictionary<GameProductId, string> GetGameProductIdsDic {
            get{ return dicGameProductIds;}
        }

        /// <summary>
        /// Returns string.Empty until AddProductPrice has stored a price for the product, so
        /// callers should expect an empty price early on.
        /// </summary>
        public string GetProductPrice(GameProductId productId)
        {
            string retValue;
            if (dicGameProductPrices.TryGetValue(productId, out retValue))
            {
                return retValue;
            }

            return string.Empty;
        }

        /// <summary>
        /// First write wins. A later call with a new price for the same product is ignored, so an
        /// updated price cannot replace an earlier one through this method.
        /// </summary>
        public void AddProductPrice( GameProductId productId, string productPrice )
        {
            if( dicGameProductPrices.ContainsKey( productId ) )
                return;

            dicGameProductPrices.Add(productId, productPrice);
        }

        /// <summary>
        /// Each DressCode takes a main style name and a list of related style names. The names are
        /// later lowercased into localization keys, for example "BlackTie" into
        /// "txt_dress_style_blacktie".
        /// </summary>
        void InitDressCodesData()
        {
            mDressCodes = new  DressCode[]
            {
                new DressCode("BlackTie",new string[]{"Elegant","Floral","Romantic","Lace"}),
                new DressCode("Cocktail",new string[]{"Floral","Vintage","Lace","Metallic"}),
                new DressCode("RedCarpet",new string[]{"Elegant","Floral","Romantic","Lace"}),
                new DressCode("AttheOffice",new string[]{"Elegant","Vintage","PolkaDots"}),
                new DressCode("Streetwear",new string[]{"Floral","Vintage","Nautical","Boho","Sporty","Beachy","Lace","Leopard","Denim","PolkaDots","Prints","Neutral"}),
                new DressCode("Punk",new string[]{"Leather","Metallic","Neutral"}),
                new DressCode("Elegant",new string[]{"AttheOffice","Floral","Romantic","Vintage"}),
                new DressCode("Floral",new string[]{"Streetwear","Elegant","Romantic","Vintage","Beachy"}),
                new DressCode("Romantic",new string[]{"Elegant","Floral"}),
                new DressCode("Vintage",new string[]{"AttheOffice","Streetwear","Elegant","Floral","Nautical","Boho","Lace","PolkaDots","Prints"}),
            };
        }
        /// <summary>
        /// Picks one dress code uniformly from all entries and stores its master property and a
        /// deputy property from the same code. For example, with ten codes, ran is 0 to 9.
        /// </summary>
        public void RandromPropertys()
        {
            int ran = UnityEngine.Random.Range(0, mDressCodes.Length);
            this.mCurMasterProperty = mDressCodes[ran].getMasterProperty();
            this.mCurDeputyProperty = mDressCodes[ran].randromDeputyProperty();
        }
        /// <summary>
        /// Localized text for the current master style. It builds the key from the lowercased raw
        /// name, so RandromPropertys must have run first or ToLower is called on null.
        /// </summary>
        public string CurMasterProperty
        {
            get{return GameLocalization.Get("txt_dress_style_"+mCurMasterProperty.ToLower());}
        }
        public string CurDeputyProperty
        {
            get{return GameLocalization.Get("txt_dress_style_"+mCurDeputyProperty.ToLower());}
        }

        /// <summary>
        /// The raw, unlocalized style names, useful where the original casing is needed. They are
        /// null before RandromPropertys runs.
        /// </summary>
        public string CurDefaultMasterProperty
        {
            get{return mCurMasterProperty;}
         }
        public string CurDefaultDeputyProperty
        {
            get{return mCurDeputyProperty;}
        }
        /// <summary>
        /// Starts with no pending message, so hasMsg is false until curMsg is set.
        /// </summary>
        void InitMesssageData()
        {
            _CurMsg = PhoneMsgType.None;
        }
        public bool hasMsg
        {
            get{return _CurMsg != PhoneMsgType.None;}
        }
        /// <summary>
        /// The setter applies a priority rule. Inside the 100 to 199 band a new value always
        /// replaces the current one. Otherwise a value replaces it only if its number is not lower
        /// than the current one.
        /// </summary>
        public PhoneMsgType curMsg
        {
            set {
                // The Clamp-equals test is true exactly when the value lies in 100 to 199. Trace:
                // current 150, new 120 gives both in band, so 120 is stored. Current 150, new 20
                // fails the band test and 150 <= 20 is false, so 150 is kept.
                if (Mathf.Clamp((int)value, 100, 199) == (int)value &&
                    Mathf.Clamp((int)_CurMsg, 100, 199) == (int)_CurMsg)
                {
                    _CurMsg = value;
                }
                else if ((int)_CurMsg <= (int)value) {                
                    _CurMsg = value;
                }
            }
            get{return _CurMsg;}
        }
        /// <summary>
        /// Reading this property consumes the message. It returns the pending value and resets it
        /// to None, so a second read returns None.
        /// </summary>
        public PhoneMsgType useCurMsg
        {
            get{
                PhoneMsgType msg = _CurMsg;
                _CurMsg = PhoneMsgType.None;
                return msg;
            }
        }

        void InitPhotoStudioData()
        {
        }

        /// <summary>
        /// Plain stored index with no range check. Any int is accepted.
        /// </summary>
        public int PhotoStudioCenterImageIndex
        {
            get;
            set;
        }

        //清除评分系统的场景记录
        public void ClearRateusLimitData()
        {
            // Empties the scene list only. rateusSceneNumberLimit is left unchanged.
            RateusSceneList.Clear();
        }
			#region Role
				/// <summary>
				/// The current role starts as Ada. The setter stores the value as given with no
				/// check.
				/// </summary>
				GameCharacterTypes mCurRole = GameCharacterTypes.Ada;
				public GameCharacterTypes curRole
				{
					get{
						return mCurRole;
					}
					set{
						mCurRole = value;
					}
				}

				/// <summary>
				/// With true, returns the current role's enum name. With false, draws values 1 to 4
				/// cast to GameCharacterTypes until the draw is neither Ada nor the current role,
				/// so Ada is never returned in that case.
				/// </summary>
				public string CurRoleName(bool pIsCur)
				{
					if (pIsCur)
					{
						return this.mCurRole.ToString();
					}
					else
					{
						// The loop starts from Ada so that it always draws at least once.
						GameCharacterTypes otherRole =  GameCharacterTypes.Ada;
						while (otherRole == GameCharacterTypes.Ada ||otherRole == this.mCurRole)
						{
							otherRole = (GameCharacterTypes)(UnityEngine.Random.Range(1, 5));
						}
						return otherRole.ToString();
					}
				}

				/// <summary>
				/// Builds the role tables in sequence. Each Init method fills its own dictionary
				/// and none reads another's.
				/// </summary>
				void InitRoleData()
				{
					InitDesignDressData();
					InitDesignfaceliftFata(); 
					InitDesignColorInfos();            
					InitMegaMapping();
				}

                Dictionary<GameCharacterTypes, string[]> mGameDesignDressInfos;
                /// <summary>
                /// Returns the stored array itself, not a copy, so edits by a caller change the
                /// preset. An unknown role logs an error and gets a new empty array.
                /// </summary>
                public string[] GameDesignDressInfos(GameCharacterTypes pTypes)
                {
                    if (this.mGameDesignDressInfos.ContainsKey(pTypes))
                    {
                        return this.mGameDesignDressInfos[pTypes];
                    }

                    Debug.LogError("can't find "+pTypes);
                    return new string[0];
                }
				/// <summary>
				/// Each preset lists part names for body, head, makeup and clothing. Ada wears tops
				/// and bottoms, while the other three roles wear a dress.
				/// </summary>
				void InitDesignDressData()
				{
                    this.mGameDesignDressInfos = new Dictionary<GameCharacterTypes, string[]>();
                    this.mGameDesignDressInfos.Add(GameCharacterTypes.Ada, new string[]{"model_basic_001_body_001",
																		"model_basic_001_head_001",
																		"model_makeup_001_eyelash_001",
																		"model_makeup_001_eyebrow_017",
																		"model_makeup_001_eyecolor_017",
																		"dressup_hair_item_016",
																		"dressup_shoes_item_005",
																		"dressup_tops_item_006",
																		"dressup_bottoms_item_007",} );
                    this.mGameDesignDressInfos.Add(GameCharacterTypes.Bella, new string[]{"model_basic_001_body_001",
																		"model_basic_001_head_001",
																		"model_makeup_001_eyelash_001",
																		"model_makeup_001_eyebrow_016",
																		"model_makeup_001_eyecolor_004",
																		"dressup_hair_item_003",
																		"dressup_shoes_item_022",
																		"dressup_dress_item_006"} );
                    this.mGameDesignDressInfos.Add(GameCharacterTypes.Kelly, new string[]{"model_basic_001_body_001",
																		"model_basic_001_head_001",
																		"model_makeup_001_eyelash_001",
																		"model_makeup_001_eyebrow_010",
																		"model_makeup_001_eyecolor_016",
																		"dressup_hair_item_011",
																		"dressup_shoes_item_019",
																		"dressup_dress_item_018"} );
                    this.mGameDesignDressInfos.Add(GameCharacterTypes.Regina, new string[]{"model_basic_001_body_001",
																		"model_basic_001_head_001",
																		"model_makeup_001_eyelash_001",
																		"model_makeup_001_eyebrow_004",
																		"model_makeup_001_eyecolor_003",
																		"dressup_hair_item_007",
																		"dressup_shoes_item_002",
																		"dressup_dress_item_009"});
				}
                /// <summary>
                /// Scans every role's preset for an exact, case-sensitive match. For example
                /// "dressup_hair_item_003" is true because it is in Bella's preset. The check
                /// ignores which role is current.
                /// </summary>
                public bool IsDefaultDress(string pDressId) {

                    foreach (var item in this.mGameDesignDressInfos)
                    {
                        for (int i = 0; i < item.Value.Length; i++)
                        {
                            if (item.Value[i] == pDressId)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
				}
				Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, float[]>> mGameDesignFaceliftInfos;
				/// <summary>
				/// Returns the stored inner dictionary rather than a copy. An unknown role logs an
				/// error and gets a new empty dictionary.
				/// </summary>
				public Dictionary<RoleMegaTypes, float[]> GameDesignFaceliftInfos(GameCharacterTypes pTypes)
				{
					if (this.mGameDesignFaceliftInfos.ContainsKey(pTypes))
					{
						return this.mGameDesignFaceliftInfos[pTypes];
					}
					
					Debug.LogError("can't find "+pTypes);
					return new Dictionary<RoleMegaTypes, float[]>();
				}
				/// <summary>
				/// Each role gets the same three-value array for head, eye colour, eyebrow and
				/// eyelash. Ada has all zeros, and Bella, Kelly and Regina each have 100 in the
				/// first, second or third slot.
				/// </summary>
				void InitDesignfaceliftFata()
				{
					this.mGameDesignFaceliftInfos = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, float[]>>();
					Dictionary<RoleMegaTypes, float[]> dic = null;
                    dic = new Dictionary<RoleMegaTypes, float[]>();
					// new float[3] is zero-filled by C#, so Ada's entries are {0, 0, 0}.
					dic.Add(RoleMegaTypes.Head, new float[3]);
					dic.Add(RoleMegaTypes.Eyecolor, new float[3]);
					dic.Add(RoleMegaTypes.Eyebrow, new float[3]);
					dic.Add(RoleMegaTypes.Eyelash, new float[3]);
					this.mGameDesignFaceliftInfos.Add(GameCharacterTypes.Ada, dic );

                    dic = new Dictionary<RoleMegaTypes, float[]>();
					dic.Add(RoleMegaTypes.Head, new float[]{100, 0, 0});
					dic.Add(RoleMegaTypes.Eyecolor, new float[]{100, 0, 0});
					dic.Add(RoleMegaTypes.Eyebrow, new float[]{100, 0, 0});
					dic.Add(RoleMegaTypes.Eyelash, new float[]{100, 0, 0});
					this.mGameDesignFaceliftInfos.Add(GameCharacterTypes.Bella, dic );

                    dic = new Dictionary<RoleMegaTypes, float[]>();
					dic.Add(RoleMegaTypes.Head, new float[]{0, 100, 0});
					dic.Add(RoleMegaTypes.Eyecolor, new float[]{0, 100, 0});
					dic.Add(RoleMegaTypes.Eyebrow, new float[]{0, 100, 0});
					dic.Add(RoleMegaTypes.Eyelash, new float[]{0, 100, 0});
					this.mGameDesignFaceliftInfos.Add(GameCharacterTypes.Kelly, dic );

                    dic = new Dictionary<RoleMegaTypes, float[]>();
					dic.Add(RoleMegaTypes.Head, new float[]{0, 0, 100});
					dic.Add(RoleMegaTypes.Eyecolor, new float[]{0, 0, 100});
					dic.Add(RoleMegaTypes.Eyebrow, new float[]{0, 0, 100});
					dic.Add(RoleMegaTypes.Eyelash, new float[]{0, 0, 100});
					this.mGameDesignFaceliftInfos.Add(GameCharacterTypes.Regina, dic );
				}
				/// <summary>
				/// Two skin tables per role: a plain Color, and resource paths for the body and
				/// head textures.
				/// </summary>
				Dictionary<GameCharacterTypes, Color> mGameDesignColorInfosByColor;
				Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, string>> mGameDesignColorInfosByTexture;
				/// <summary>
				/// An unknown role logs an error and falls back to white.
				/// </summary>
				public Color GameDesignSkinColorByColor(GameCharacterTypes pType)
				{
					if (this.mGameDesignColorInfosByColor.ContainsKey(pType))
					{
						return this.mGameDesignColorInfosByColor[pType];
					}
					Debug.LogError("can't find");
					return Color.white;
				}
				/// <summary>
				/// Unlike the other role lookups, an unknown role returns null instead of an empty
				/// collection, so callers must check for null.
				/// </summary>
				public Dictionary<RoleMegaTypes, string> GameDesignSkinColorByTexture(GameCharacterTypes pType)
				{
					if (this.mGameDesignColorInfosByTexture.ContainsKey(pType))
					{
						return this.mGameDesignColorInfosByTexture[pType];
					}
					Debug.LogError("can't find");
					return null;
				}
				/// <summary>
				/// Each role's texture paths share its index suffix, 000 to 003, on both the body
				/// and the head entries.
				/// </summary>
				void InitDesignColorInfos()
				{
					this.mGameDesignColorInfosByColor = new Dictionary<GameCharacterTypes, Color>();
					this.mGameDesignColorInfosByColor.Add(GameCharacterTypes.Ada, Color.black );
					this.mGameDesignColorInfosByColor.Add(GameCharacterTypes.Bella, Color.red );
					this.mGameDesignColorInfosByColor.Add(GameCharacterTypes.Kelly, Color.green );
					this.mGameDesignColorInfosByColor.Add(GameCharacterTypes.Regina, Color.blue );

					this.mGameDesignColorInfosByTexture = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, string>>();

					Dictionary<RoleMegaTypes, string> dic = null;
					dic = new Dictionary<RoleMegaTypes, string>();
					dic.Add(RoleMegaTypes.Body, "Skin/body_000");
					dic.Add(RoleMegaTypes.Head, "Skin/head_000");
					this.mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Ada, dic);
					
					dic = new Dictionary<RoleMegaTypes, string>();
					dic.Add(RoleMegaTypes.Body, "Skin/body_001");
					dic.Add(RoleMegaTypes.Head, "Skin/head_001");
					this.mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Bella, dic);
					
					dic = new Dictionary<RoleMegaTypes, string>();
					dic.Add(RoleMegaTypes.Body, "Skin/body_002");
					dic.Add(RoleMegaTypes.Head, "Skin/head_002");
					this.mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Kelly, dic);
					
					dic = new Dictionary<RoleMegaTypes, string>();
					dic.Add(RoleMegaTypes.Body, "Skin/body_003");
					dic.Add(RoleMegaTypes.Head, "Skin/head_003");
					this.mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Regina, dic);
				}
				Dictionary<RoleMegaTypes, string> mMegaMapping;
				/// <summary>
				/// Returns the part-name prefix in lower case. Only Head, Eyecolor, Eyebrow and
				/// Eyelash are mapped, so Body logs an error and returns string.Empty.
				/// </summary>
				public string MegaMapping(RoleMegaTypes pType)
				{
					if (this.mMegaMapping.ContainsKey(pType))
					{
						return this.mMegaMapping[pType].ToLower();
					}

					Debug.LogError("can't find");
					return string.Empty;
				}
				void InitMegaMapping()
				{
					this.mMegaMapping = new Dictionary<RoleMegaTypes, string>();
					this.mMegaMapping.Add(RoleMegaTypes.Head, "head_");
					this.mMegaMapping.Add(RoleMegaTypes.Eyecolor, "eyecolor_" );				
					this.mMegaMapping.Add(RoleMegaTypes.Eyebrow, "eyebrow_" );
					this.mMegaMapping.Add(RoleMegaTypes.Eyelash, "eyelash_" );					
				}
			#endregion

			#region SPA

            /// <summary>
            /// Public spa working state that other code reads and changes. InitSpaData and
            /// InitSpaToolsData set the starting values.
            /// </summary>
            public Vector2[] mRandPimplePos;
			public List<Vector2> listSpaNozzlePos;
            public List<Vector2> listSpaPaintPos;
			public List<Vector3> listSpaPutPos;

			public List<Vector2> listPimeplePos;
			public List<Vector2> listPimepleSwabPos;

			/// <summary>
			/// Public flag with no logic in this class. It starts false, the default for a bool
			/// field.
			/// </summary>
			public bool spaDropItemInUse;
			
			public List<Transform> listNoseStripTrans;

			/// <summary>
			/// The spa and makeup lists are created by the Init methods. InitSpaToolsData recreates
			/// listSpaOverCategory and listTipCategoryDatas but leaves listMakeupOverCategory as it
			/// is.
			/// </summary>
			public List<AssetCategoryType> listSpaOverCategory;
			public List<AssetCategoryType> listMakeupOverCategory;

			/// <summary>
			/// Maps a spa step to the menu category name of the next step. GetNextSpaCategoryName
			/// reads it.
			/// </summary>
			Dictionary <AssetCategoryType, string> dicNextCategoryNames;

			public List<AssetCategoryType> listTipCategoryDatas;
			public bool isTipShow;
			
			/// <summary>
			/// Assigns the fixed pimple positions first because InitSpaToolsData copies from them.
			/// It then creates the remaining lists and the next-step table.
			/// </summary>
			void InitSpaData()
			{
                // Seven fixed positions with both coordinates between 0 and 1. Each spa run starts
                // from copies of these, so removals in a run do not alter this array.
                mRandPimplePos = new Vector2[] { new Vector2(0.4639f, 0.7949f), new Vector2(0.4093f, 0.7456f), new Vector2(0.5878f, 0.5723f), new Vector2(0.2931f, 0.5281f), new Vector2(0.4706f, 0.4155f), new Vector2(0.5276f, 0.547f), new Vector2(0.3256f, 0.6607f) };
				
				InitSpaToolsData();
				
				listNoseStripTrans = new List<Transform>();
				// These two lists were already created by InitSpaToolsData just above and are
				// replaced here with new empty lists. The result is the same empty state.
				listSpaOverCategory = new List<AssetCategoryType>();
				listTipCategoryDatas = new List<AssetCategoryType>();
				listMakeupOverCategory = new List<AssetCategoryType>();
				
				dicNextCategoryNames = new Dictionary<AssetCategoryType, string>();
						
				// The step order runs Cleanser, Mask, Pimple, Nosestrip, Steam, Pouch, Concealer,
				// Perfume.
				dicNextCategoryNames.Add(AssetCategoryType.Spa_Cleanser, "Spa_Mask");
				dicNextCategoryNames.Add(AssetCategoryType.Spa_Mask, "Spa_Pimple");
				dicNextCategoryNames.Add(AssetCategoryType.Spa_Pimple, "Spa_Nosestrip");
				// The swab tool is not a menu category, but it shares the pimple step, so it also
				// leads to Nosestrip.
				dicNextCategoryNames.Add(AssetCategoryType.Spa_PimpleSwab, "Spa_Nosestrip");
				dicNextCategoryNames.Add(AssetCategoryType.Spa_Nosestrip, "Spa_Steam");
				dicNextCategoryNames.Add(AssetCategoryType.Spa_Steam, "Spa_Pouch");
				dicNextCategoryNames.Add(AssetCategoryType.Spa_Pouch, "Spa_Concealer");
				dicNextCategoryNames.Add(AssetCategoryType.Spa_Concealer, "Spa_Perfume");
                // Perfume maps to itself, so the last step never returns empty and asking for its
                // next step keeps it on Perfume.
                dicNextCategoryNames.Add(AssetCategoryType.Spa_Perfume, "Spa_Perfume");
			}
			
			/// <summary>
			/// Types outside the spa chain, such as makeup types, return string.Empty. Callers can
			/// treat that as having no next step.
			/// </summary>
			public string GetNextSpaCategoryName(AssetCategoryType pTargetCategoryType)
			{
				if (dicNextCategoryNames.ContainsKey(pTargetCategoryType))
				{
					return dicNextCategoryNames[pTargetCategoryType];
				}
				else
				{
					return string.Empty;
				}
			}
			
			/// <summary>
			/// Public so a new spa session can reset its working lists. It refills both pimple
			/// lists from mRandPimplePos and clears the finished and tip lists.
			/// </summary>
			public void InitSpaToolsData()
			{			
				this.listPimeplePos = new List<Vector2>();
				this.listPimepleSwabPos = new List<Vector2>();
				
				// Vector2 is a struct, so each list gets its own value copies. The pimple list and
				// the swab list can then be reduced independently.
				for (int i = 0; i < mRandPimplePos.Length; i++)
				{
					this.listPimeplePos.Add(mRandPimplePos[i]);
					this.listPimepleSwabPos.Add(mRandPimplePos[i]);
				}
				
				this.listSpaOverCategory = new List<AssetCategoryType>();
				this.listTipCategoryDatas = new List<AssetCategoryType>();
			}
			
			
			#endregion

			#region TShow		
            /// <summary>
            /// TShowScore's setter dispatches through this signal, so it must be injected before
            /// TShowScore is set or resetTShow is called.
            /// </summary>
            [Inject]
            public TShowScoreChangeSignal tShowScoreChangeSignal { get; set; }
			/// <summary>
			/// The four score parts that TotalScore adds together. initTShowData sets all of them
			/// to zero.
			/// </summary>
			int mDressUpScore;
			int mSPAScore;
			int mMakeUpScore;
			int mTShowScore;
			/// <summary>
			/// Maps an animation enum to the animator state path. The strings carry the "Base
			/// Layer." prefix used for full state paths in Unity's Animator.
			/// </summary>
			Dictionary<TShowAniName, string> mCharacterTShowAniNames;//角色动画名称
			/// <summary>
			/// Maps each of the five pose values to its pose animation enum, so a numeric pose can
			/// reach a state path in two lookups.
			/// </summary>
			Dictionary<TPoesAniValue, TShowAniName> mTPosAniNames;//TPoes动画名称
			
		    /// <summary>
		    /// Fixed screen layouts for the dance buttons. The one-button entries have one
		    /// coordinate pair each and the two-button entries have two.
		    /// </summary>
		    CocoDanceOneButtonClickData[] mDanceOneButtonDatas;
        	CocoDanceTwoButtonClickData[] mDanceTwoButtonDatas;
			/// <summary>
			/// Index of the layout returned last time. It starts at -1, which is not a valid index,
			/// so the first draw is accepted on its first try.
			/// </summary>
			int mDanceFontIndex = -1;
			int mDanceTwoFontIndex = -1;
			bool isFristEnterTShow = true;
			private const string IsFristEnterTShowKey = "IsFristEnterTShowKey";
			private const int DanceButtonNum = 5;
			/// <summary>
			/// Zeroes all four scores and builds the animation and dance tables. It writes
			/// mTShowScore directly, so unlike resetTShow it sends no score signal.
			/// </summary>
			public void initTShowData()
			{
				mTShowScore = 0;
				mDressUpScore = 0;
				mSPAScore = 0;
				mMakeUpScore = 0;
				
				//初始化动画数据
				mCharacterTShowAniNames = new Dictionary<TShowAniName, string>();
				mCharacterTShowAniNames.Add(TShowAniName.AniName_Stand,"Base Layer.stand");
				mCharacterTShowAniNames.Add(TShowAniName.AniName_Walk,"Base Layer.walk" );			
				mCharacterTShowAniNames.Add(TShowAniName.AniName_Error,"Base Layer.error" );
				mCharacterTShowAniNames.Add(TShowAniName.AniName_Win,"Base Layer.win" );
				mCharacterTShowAniNames.Add(TShowAniName.AniName_Fall,"Base Layer.fall" );
				mCharacterTShowAniNames.Add(TShowAniName.AniName_Fall1,"Base Layer.fall_ce" );
				mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes1,"Base Layer.Tpose_01" );
				mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes2,"Base Layer.Tpose_02" );
				mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes3,"Base Layer.Tpose_03" );
				mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes4,"Base Layer.Tpose_04" );
				mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes5,"Base Layer.Tpose_05" );
				
				mTPosAniNames = new Dictionary<TPoesAniValue, TShowAniName>();
				mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes1,TShowAniName.AniName_TPoes1);
				mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes2,TShowAniName.AniName_TPoes2);
				mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes3,TShowAniName.AniName_TPoes3);
				mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes4,TShowAniName.AniName_TPoes4);
				mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes5,TShowAniName.AniName_TPoes5);
				
                // Five single-button positions. getDanceOneButtonData never returns the same one
                // twice in a row.
                mDanceOneButtonDatas = new CocoDanceOneButtonClickData[]
				{
                    new CocoDanceOneButtonClickData( 177f, 116f ),
                    new CocoDanceOneButtonClickData( -235f, 104f ),
                    new CocoDanceOneButtonClickData( 171f, -211f ),
                    new CocoDanceOneButtonClickData( -246f, -186f ),
					new CocoDanceOneButtonClickData( 187f, -232f )
				};
				
				mDanceTwoButtonDatas = new CocoDanceTwoButtonClickData[]
				{
					new CocoDanceTwoButtonClickData( -246f, -203f, 180, -123),
					new CocoDanceTwoButtonClickData( -243f, 83f, 223, 135 ),
					new CocoDanceTwoButtonClickData( -245f, -209f, 181, -125 ),
					new CocoDanceTwoButtonClickData( -206f, 94f, 180, 135 ),
					new CocoDanceTwoButtonClickData( -270f, -226f, 190, -166 ),
				};
				
				loadTShowData();
			}
			
			public void loadTShowData()
			{
			}
			
			/// <summary>
			/// Stored only in memory for this instance and starts true. Nothing here saves or
			/// reloads it.
			/// </summary>
			public bool IsFristEnterTShow
			{
				get{ return isFristEnterTShow; }
				set
				{
					isFristEnterTShow = value;
				}
			}
			
			/// <summary>
			/// Direct indexer lookup. Every TShowAniName added in initTShowData resolves, and any
			/// other value throws KeyNotFoundException.
			/// </summary>
			public string getTShowAniName(TShowAniName pAniName)
			{
				return mCharacterTShowAniNames[pAniName];
			}
			/// <summary>
			/// Index 2 picks the side fall, and 1 or any other value picks the normal fall. For
			/// example, 0 or 3 both return "Base Layer.fall".
			/// </summary>
			public string getFallAniName(int pIndex)
			{
				switch (pIndex)
				{
				case 1:
					return getTShowAniName(TShowAniName.AniName_Fall);
				case 2:
					return getTShowAniName(TShowAniName.AniName_Fall1);
				default:
					return getTShowAniName(TShowAniName.AniName_Fall);
				}
			}
			
			/// <summary>
			/// Casts the int straight to TPoesAniValue and indexes the pose map. Only values that
			/// match the five added pose keys resolve, and others throw KeyNotFoundException.
			/// </summary>
			public string getTShowTpoesAniName(int pValue)
			{
				return getTShowAniName(mTPosAniNames[(TPoesAniValue)pValue]);
			}
			
			/// <summary>
			/// Redraws until the index differs from the previous call, then remembers it. For
			/// example, after returning index 2, the next call keeps drawing until it gets 0, 1, 3
			/// or 4.
			/// </summary>
			public CocoDanceOneButtonClickData getDanceOneButtonData()
			{
				int ran = UnityEngine.Random.Range(0, mDanceOneButtonDatas.Length);
                // With five layouts each redraw has a one-in-five chance of hitting the previous
                // index. The loop depends on the array having more than one entry.
                while (ran == mDanceFontIndex)
				{
					ran = UnityEngine.Random.Range(0, mDanceOneButtonDatas.Length);
				}
				mDanceFontIndex = ran;
				return mDanceOneButtonDatas[ran];
			}
			
			/// <summary>
			/// Same no-immediate-repeat rule as the one-button version, but it tracks
			/// mDanceTwoFontIndex separately, so the two kinds do not affect each other.
			/// </summary>
			public CocoDanceTwoButtonClickData getDanceTwoButtonData()
			{
				int ran = UnityEngine.Random.Range(0, mDanceTwoButtonDatas.Length);
                while (ran == mDanceTwoFontIndex)
				{
					ran = UnityEngine.Random.Range(0, mDanceTwoButtonDatas.Length);
				}
				mDanceTwoFontIndex = ran;
				return mDanceTwoButtonDatas[ran];
			}
			
			/// <summary>
			/// Computed on each read from the four parts. For example, T-show 30, dress-up 20, spa
			/// 10 and makeup 5 give 65. Only the T-show part signals on change.
			/// </summary>
			public int TotalScore
			{
				get
				{
					return mTShowScore+mDressUpScore+mSPAScore+mMakeUpScore;
				}
			}
			
			/// <summary>
			/// The setter stores the value, then dispatches it, so listeners reading TotalScore
			/// inside the handler already see the new score.
			/// </summary>
			public int TShowScore
			{
				get
				{
					return mTShowScore;					
				}
				set
				{
					mTShowScore = value;
					tShowScoreChangeSignal.Dispatch(mTShowScore);
				}
			}
			
			/// <summary>
			/// The dress-up, spa and makeup scores are plain stored values. Setting them sends no
			/// signal, even though they change TotalScore.
			/// </summary>
			public int DressUpScore
			{
				get
				{
					return mDressUpScore;
				}
				set
				{
					mDressUpScore = value;
				}
			}
			
			public int SPAScore
			{
				get
				{
					return mSPAScore;
				}
				set
				{
					mSPAScore = value;
				}
			}
			
			public int MakeUpScore
			{
				get
				{
					return mMakeUpScore;
				}
				set
				{
					mMakeUpScore = value;
				}
			}
			
			/// <summary>
			/// Resets only the T-show score, through the property, so a zero score signal is
			/// dispatched. The dress-up, spa and makeup scores keep their values.
			/// </summary>
			public void resetTShow()
			{
				TShowScore = 0;
			}
			#endregion
    }
}
