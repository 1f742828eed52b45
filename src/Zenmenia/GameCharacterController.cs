/*
 * Signals drive the character: InitCharacterSignal names it, RequestAddClothGroupSignal loads the
 * basic body and makeup, and GameRoleSignal dresses it for a role. Every request goes through
 * RequestNewClothByDesign, which keeps the id in mLoading while a coroutine loads and wears it.
 * Wear and TakeOff keep mWorn, mClothObjects and mDressupStatus in step. The worn set feeds
 * scoring, the saved record and the mesh dictionary used by the facelift and skin commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{
	// A character's cloth: each design id is one prefab, from its asset bundle (else Resources ModelPrefabs/<id>), worn as a
	// child named by its id. One item per category; a dress takes off tops and bottoms, and they take off a dress.
	public class GameCharacterController : GameView
	{
		const string ModelPath = "ModelPrefabs/";
		const int AssetBundleVersion = 1;
		const int MasterCodeScore = 300;
		const int DeputyCodeScore = 200;
		const float FaceTurnTime = 0.3f;

		static readonly string[] BasicGroup =
		{
			"model_basic_001_body_001",
			"model_basic_001_head_001",
			"model_makeup_001_eyecolor_001",
			"model_makeup_001_eyebrow_001",
			"model_makeup_001_eyelash_001"
		};

		[Inject]
		public InitCharacterSignal initCharacterSignal { get; set; }

		[Inject]
		public RequestAddClothGroupSignal requestClothGroupSignal { get; set; }

		[Inject]
		public GameRoleSignal gameRoleSignal { get; set; }

		[Inject]
		public GameDesignCharacterFinishedSignal designCharacterFinishedSignal { get; set; }

		[Inject]
		public GamePlayerDressController dressController { get; set; }

		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }

		readonly Dictionary<string, CocoAssetData> mWorn = new Dictionary<string, CocoAssetData>();
		readonly Dictionary<string, GameObject> mClothObjects = new Dictionary<string, GameObject>();
		/// <summary>
		/// Holds the latest item per category; items whose category is None never enter here.
		/// </summary>
		readonly Dictionary<AssetCategoryType, CocoAssetData> mDressupStatus = new Dictionary<AssetCategoryType, CocoAssetData>();
		/// <summary>
		/// Holds ids requested but not yet worn. It blocks duplicate requests and decides
		/// IsAllClothReady.
		/// </summary>
		readonly HashSet<string> mLoading = new HashSet<string>();
		GameCharacterTypes mRole = GameCharacterTypes.None;
		Coroutine mTurning;

		public string selfCharacterName { get; private set; }
		public bool IsFacingCamera { get; private set; }

		public Transform mCharacterTrans
		{
			get { return transform; }
		}

		public bool IsProcessCloth
		{
			get { return mLoading.Count > 0; }
		}

		public bool IsAllClothReady
		{
			get { return mLoading.Count == 0; }
		}

		public Dictionary<string, SkinnedMeshRenderer[]> GetDressupSkinedMeshRendersDic
		{
			get
			{
				// Builds a new dictionary on every read, keyed by cloth id, so callers can change
				// it without touching mWorn. The renderer arrays are the stored ones, not copies.
				var renderers = new Dictionary<string, SkinnedMeshRenderer[]>();
				foreach (CocoAssetData data in mWorn.Values)
					renderers[data.id] = data.targetSMRs;
				return renderers;
			}
		}

		protected override void Awake()
		{
			// Ensures the Animator and GameAnimtorController are on this same object, because that
			// controller looks up both of them there for each request.
			if (GetComponent<Animator>() == null)
				gameObject.AddComponent<Animator>();
			if (GetComponent<GameAnimtorController>() == null)
				gameObject.AddComponent<GameAnimtorController>();
			base.Awake();
		}

		protected override void OnRegister()
		{
			base.OnRegister();
			initCharacterSignal.AddListener(OnInitCharacter);
			requestClothGroupSignal.AddListener(OnRequestClothGroup);
			gameRoleSignal.AddListener(OnGameRole);
		}

		protected override void OnUnRegister()
		{
			initCharacterSignal.RemoveListener(OnInitCharacter);
			requestClothGroupSignal.RemoveListener(OnRequestClothGroup);
			gameRoleSignal.RemoveListener(OnGameRole);
			base.OnUnRegister();
		}

		void OnInitCharacter(CocoCharacterData pData)
		{
			if (pData.targetBoneTrans == transform)
				selfCharacterName = pData.targetPersonName;
		}

		void OnRequestClothGroup(string pCharacterName, GameDressGroup pGroup)
		{
			if (pCharacterName != selfCharacterName)
				return;
			// The group argument is not read. Every request loads the same basic set from
			// Resources, and ids already worn or loading are skipped.
			foreach (string id in BasicGroup)
				RequestNewClothByDesign(id, false);
		}

		void OnGameRole(GameCharacterTypes pRole, GameCharacterController pTarget, bool pIsMainCharacter)
		{
			if (pTarget == this)
				StartCoroutine(DressAsRole(pRole, pIsMainCharacter));
		}

		// The main character wears its saved cloth when the record is of this role.
		IEnumerator DressAsRole(GameCharacterTypes pRole, bool pIsMainCharacter)
		{
			GameCharacterRecordData record = recordStateModel.GetCharacterRecordData;
			// Example: the main character, a Bella record with three ids, and role Bella wears
			// those three ids. A non-main character or any other role takes GameDesignDressInfos
			// instead.
			bool fromRecord = pIsMainCharacter && record.characterType == pRole && record.clothIds.Count > 0;
			List<string> ids = new List<string>(fromRecord ? record.clothIds.ToArray() : gameData.GameDesignDressInfos(pRole));
			// Loops over a copy of the keys because TakeOff removes from mWorn. Anything worn that
			// is not on the list is taken off, basic pieces included.
			foreach (string worn in new List<string>(mWorn.Keys))
			{
				if (!ids.Contains(worn))
					TakeOff(worn);
			}
			foreach (string id in ids)
				RequestNewClothByDesign(id, id.StartsWith("dressup_"));
			mRole = pRole;
			// Loads finish in any order, and a later one can take off an earlier one. For example,
			// a dress loaded after tops removes the tops, so the saved list can be shorter than
			// ids.
			while (!IsAllClothReady)
				yield return new WaitForEndOfFrame();
			if (pIsMainCharacter)
			{
				SaveClothRecord();
				designCharacterFinishedSignal.Dispatch();
			}
		}

		public void RequestNewClothByDesign(string pId, bool pFromAssetBundle)
		{
			// An id already worn or pending is ignored. Otherwise it joins mLoading before the
			// coroutine starts, so IsAllClothReady turns false at once.
			if (mWorn.ContainsKey(pId) || mLoading.Contains(pId))
				return;
			mLoading.Add(pId);
			StartCoroutine(LoadCloth(pId, pFromAssetBundle));
		}

		IEnumerator LoadCloth(string pId, bool pFromAssetBundle)
		{
			GameObject prefab = null;
			if (pFromAssetBundle)
			{
				string url = dressController.assetBundlePath + pId;
				if (dressController.GetAssetBundle(url, AssetBundleVersion) == null)
					yield return StartCoroutine(dressController.DownloadAssetBundle(pId, url, AssetBundleVersion));
				AssetBundle bundle = dressController.GetAssetBundle(url, AssetBundleVersion);
				if (bundle != null)
					prefab = bundle.LoadAsset<GameObject>(pId);
			}
			// Also runs when the bundle or the asset inside it is missing, so a bundle id falls
			// back to Resources ModelPrefabs/<id>.
			if (prefab == null)
				prefab = Resources.Load<GameObject>(ModelPath + pId);
			Wear(pId, prefab);
			mLoading.Remove(pId);
		}

		void Wear(string pId, GameObject pPrefab)
		{
			AssetCategoryType category = CategoryOf(pId);
			foreach (CocoAssetData data in new List<CocoAssetData>(mWorn.Values))
			{
				// Items without a category never replace anything. Wearing a Dressup_Dress, for
				// example, removes any worn dress, tops and bottoms.
				if (category != AssetCategoryType.None && (data.categoryType == category || Conflicts(category, data.categoryType)))
					TakeOff(data.id);
			}
			GameObject cloth = Instantiate(pPrefab);
			cloth.name = pId;
			cloth.transform.SetParent(transform, false);
			CocoAssetData worn = new CocoAssetData();
			worn.id = pId;
			worn.categoryType = category;
			// Passing true includes renderers on inactive children, so the facelift and skin
			// commands reach them as well.
			worn.targetSMRs = cloth.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			mWorn[pId] = worn;
			mClothObjects[pId] = cloth;
			if (category != AssetCategoryType.None)
				mDressupStatus[category] = worn;
		}

		void TakeOff(string pId)
		{
			CocoAssetData data = mWorn[pId];
			// The category entry is cleared only if it still points at this item, so another item
			// holding the category keeps its entry.
			if (mDressupStatus.ContainsKey(data.categoryType) && mDressupStatus[data.categoryType] == data)
				mDressupStatus.Remove(data.categoryType);
			Destroy(mClothObjects[pId]);
			mClothObjects.Remove(pId);
			mWorn.Remove(pId);
		}

		static bool Conflicts(AssetCategoryType a, AssetCategoryType b)
		{
			bool aIsPart = a == AssetCategoryType.Dressup_Tops || a == AssetCategoryType.Dressup_Bottoms;
			bool bIsPart = b == AssetCategoryType.Dressup_Tops || b == AssetCategoryType.Dressup_Bottoms;
			// Symmetric: returns true only for a dress paired with tops or bottoms; tops paired
			// with bottoms give false.
			return (a == AssetCategoryType.Dressup_Dress && bIsPart) || (b == AssetCategoryType.Dressup_Dress && aIsPart);
		}

		// "dressup_hair_item_016" is Dressup_Hair, "model_makeup_001_eyebrow_017" is Makeup_Eyebrow; basic parts have none.
		static AssetCategoryType CategoryOf(string pId)
		{
			string id = "_" + pId.ToLower() + "_";
			foreach (AssetCategoryType type in Enum.GetValues(typeof(AssetCategoryType)))
			{
				string[] parts = type.ToString().ToLower().Split('_');
				// Only two-part enum names count, and both parts may sit anywhere in the id. The
				// surrounding underscores make each part match as a whole token, so "_hair_" does
				// not match inside "hairband". The first match in enum order wins.
				if (parts.Length == 2 && id.Contains("_" + parts[0] + "_") && id.Contains("_" + parts[1] + "_"))
					return type;
			}
			return AssetCategoryType.None;
		}

		public CocoAssetData GetDressupStatusRef(AssetCategoryType pCategory)
		{
			CocoAssetData data;
			return mDressupStatus.TryGetValue(pCategory, out data) ? data : null;
		}

		public void ClearDressupStatusRef()
		{
			// Only the bookkeeping is cleared. Cloth objects already made stay under the
			// character, and a load still running wears its item afterwards.
			mWorn.Clear();
			mClothObjects.Clear();
			mDressupStatus.Clear();
			mLoading.Clear();
		}

		public void SaveClothRecord()
		{
			GameCharacterTypes role = mRole != GameCharacterTypes.None ? mRole : gameData.curRole;
			recordStateModel.SetCharacterRecord(role, new List<string>(mWorn.Keys));
		}

		// Each worn item scores once per dress code its tags name: the master code, else the deputy one.
		public int GetDressScore()
		{
			int score = 0;
			// Example with master Casual and deputy Sporty: an item tagged casual and sporty
			// scores 300 + 200 = 500. A tag equal to both codes counts as master only.
			foreach (string id in mWorn.Keys)
			{
				foreach (string tag in itemConfigModel.GetAssetDataTags(id))
				{
					if (string.Equals(tag, gameData.CurDefaultMasterProperty, StringComparison.OrdinalIgnoreCase))
						score += MasterCodeScore;
					else if (string.Equals(tag, gameData.CurDefaultDeputyProperty, StringComparison.OrdinalIgnoreCase))
						score += DeputyCodeScore;
				}
			}
			return score;
		}

		public void MakeCharacterFaceToCamera(Transform pCameraTrans = null, Transform pTargetTrans = null)
		{
			Transform target = pTargetTrans != null ? pTargetTrans : transform;
			if (pCameraTrans == null && Camera.main != null)
				pCameraTrans = Camera.main.transform;
			if (pCameraTrans == null)
				return;
			// With a parent, the camera point is taken into parent space and compared with the
			// local position, so yaw is a local angle. A camera straight along +z gives 0 degrees,
			// and along +x gives 90.
			Vector3 toCamera = target.parent == null ? pCameraTrans.position - target.position : target.parent.InverseTransformPoint(pCameraTrans.position) - target.localPosition;
			float yaw = Mathf.Atan2(toCamera.x, toCamera.z) * Mathf.Rad2Deg;
			if (mTurning != null)
				StopCoroutine(mTurning);
			if (gameObject.activeInHierarchy)
			{
				mTurning = StartCoroutine(TurnTo(target, yaw));
				return;
			}
			Vector3 euler = target.localEulerAngles;
			target.localEulerAngles = new Vector3(euler.x, yaw, euler.z);
			IsFacingCamera = false;
		}

		IEnumerator TurnTo(Transform pTarget, float pYaw)
		{
			IsFacingCamera = true;
			Vector3 euler = pTarget.localEulerAngles;
			// Wraps the difference into -180..180 so the turn takes the short way. From 350 to 10,
			// Repeat(-160, 360) = 200, and 200 minus 180 gives +20 rather than -340.
			float delta = Mathf.Repeat(pYaw - euler.y + 180, 360) - 180;
			for (float time = 0; time < FaceTurnTime; time += Time.deltaTime)
			{
				pTarget.localEulerAngles = new Vector3(euler.x, euler.y + delta * time / FaceTurnTime, euler.z);
				yield return null;
			}
			pTarget.localEulerAngles = new Vector3(euler.x, Mathf.Repeat(euler.y + delta, 360), euler.z);
			IsFacingCamera = false;
		}

		public void ShowOrHideCharacter(bool pStatus)
		{
			// Deactivating stops this object's coroutines, so pending cloth loads and a turn in
			// progress stop where they are.
			gameObject.SetActive(pStatus);
		}
	}
}
