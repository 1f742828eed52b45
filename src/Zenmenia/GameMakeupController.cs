/*
 * Drives face painting on a makeup target. SetMakeupTarget resets the target's pose, gives it a
 * mesh collider built from the head_mesh prefab, and creates a new paint kit. SetMakeupData then
 * loads one step's brush, mask and pattern textures into that kit. ProcessMakeupUpdate raycasts a
 * screen point against the collider and paints at the hit UV, and ends the stroke on a miss. Clean
 * unloads the step textures and drops the collider and target, so SetMakeupTarget must run again
 * before any more painting.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameMakeupController : GameView
	{		
		[Inject]
		public CocoMakeupPaintKit mMakeupKit {get;set;}
		
		[Inject]
		public MakeupStepData mCurrMakeupStepData{get;set;}

		[Inject]
		public CocoMakeupPaintKit mMainMakeupKit{get;set;}
		
		private Transform mMakeupTarget;
		private MeshCollider mMeshCollider;
		
		public Transform MakeupTargetTrans {
			get {
				return mMakeupTarget;
			}
		}
		
		public void Clean(){
			
			// Drops the main kit's brush, mask and pattern before the textures behind them are
			// unloaded.
			mMainMakeupKit.CurrentBrush = null;
			mMainMakeupKit.CurrentPaintMask = null;
			mMainMakeupKit.CurrentPattern = null;
			
			CleanAssets();		
			
			// sharedMesh is cleared before the component is destroyed, so the collider stops
			// referencing the head mesh.
			if (mMeshCollider != null) {
				mMeshCollider.sharedMesh = null;
				Destroy (mMeshCollider);
			}
			
			mMeshCollider = null;
			mMakeupTarget = null;
		}

		public void CleanAssets () {
			// Each texture is unloaded and then nulled, so a repeat call does not unload it again.
			// With null data, only the reference is cleared.
			if (mCurrMakeupStepData != null) {
				Resources.UnloadAsset(mCurrMakeupStepData.brushMask);
				mCurrMakeupStepData.brushMask = null;
				
				Resources.UnloadAsset(mCurrMakeupStepData.eraseMask);
				mCurrMakeupStepData.eraseMask = null;
				
				Resources.UnloadAsset(mCurrMakeupStepData.canvasMask);
				mCurrMakeupStepData.canvasMask = null;
				
				Resources.UnloadAsset(mCurrMakeupStepData.patternMask);
				mCurrMakeupStepData.patternMask = null;
			}
			
			mCurrMakeupStepData = null;
		}
		
		public void SetMakeupTarget (Transform pTarget, string pMaterialProperty = null) {
			if (pTarget == null) {
				return;
			}
			
			mMakeupTarget = pTarget;
			
			// Only the y rotation is zeroed; x and z are kept.
			Vector3 temp = mMakeupTarget.localEulerAngles;
			temp.y = 0f;
			mMakeupTarget.localEulerAngles = temp;
			
			Vector3 savedScale = mMakeupTarget.localScale;
			// The scale is set to one while the collider is added and set up, then restored
			// afterwards.
			mMakeupTarget.localScale = Vector3.one;
			
			mMakeupTarget.localPosition = new Vector3(0, 0.0021f, - 0.0007f);
			
			mMeshCollider = mMakeupTarget.gameObject.AddComponent<MeshCollider>();
			
			// The prefab is instantiated only to borrow its skinned mesh. The copy is destroyed,
			// and the collider keeps the shared mesh.
			GameObject tempObj = Instantiate(Resources.Load("ModelPrefabs/head_mesh", typeof(GameObject))) as GameObject;
			mMeshCollider.sharedMesh = tempObj.GetComponent<SkinnedMeshRenderer>().sharedMesh;
			Destroy(tempObj);

			mMakeupTarget.localScale = savedScale;
			mMakeupKit = new CocoMakeupPaintKit(mMakeupTarget.gameObject, pMaterialProperty);
			
			// Empty but non-null step data lets ProcessMakeupUpdate go ahead even before
			// SetMakeupData runs.
			mCurrMakeupStepData = new MakeupStepData();
		}
		
		public void ClearMakeupData () {
			CleanAssets();
			
			mCurrMakeupStepData = null;
		}

		public void ClearMakupDataAssets() {
			if (mCurrMakeupStepData != null) {
				Resources.UnloadAsset(mCurrMakeupStepData.brushMask);
				mCurrMakeupStepData.brushMask = null;
				
				Resources.UnloadAsset(mCurrMakeupStepData.eraseMask);
				mCurrMakeupStepData.eraseMask = null;
				
				Resources.UnloadAsset(mCurrMakeupStepData.canvasMask);
				mCurrMakeupStepData.canvasMask = null;
				
				Resources.UnloadAsset(mCurrMakeupStepData.patternMask);
				mCurrMakeupStepData.patternMask = null;
			}
		}

		public void SetMakeupData (MakeupStepData pData) {
			// The previous step's textures are unloaded before pData is adopted.
			ClearMakeupData();
			
			mCurrMakeupStepData = pData;
			
			mMakeupKit.SetCurrentCanvasLayer(mCurrMakeupStepData.layerId);
			mMakeupKit.CurrentBrush = new CocoMakeupBrush(mCurrMakeupStepData.brushMask);
			
			// The brush size is about an eighth of the brush mask width, for example about 8 for a
			// 64-wide mask.
			mMakeupKit.CurrentBrush.Size = (mMakeupKit.CurrentBrush.MaskWidth + 1) / 2 / 4;

			mMakeupKit.CurrentPaintMask = new CocoMakeupMask(mCurrMakeupStepData.canvasMask);
			mMakeupKit.CurrentPattern = new CocoMakeupPattern(mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);
		}
		
		public void UpdateBrushSize(float pSize) {
			mMakeupKit.CurrentBrush.Size = pSize;
		}
		
		public CocoMakeupPaintKit MakeupKit {
			get {
				return mMakeupKit;
			}
		}
		
		public void ProcessMakeupStart () {

		}
		
		public void ProcessMakeupUpdate (Vector3 pPropPoint) {
			if (mCurrMakeupStepData == null) {
				return;
			}
			
			Ray ray = Camera.main.ScreenPointToRay(pPropPoint);
			// pPropPoint is a screen position. The collider is the one SetMakeupTarget added to
			// the target.
			MeshCollider meshCollider = mMakeupTarget.GetComponent<MeshCollider>();
			RaycastHit hit;
			if (meshCollider.Raycast(ray, out hit, Mathf.Infinity)) {

				mMakeupKit.Paint(hit.textureCoord);
			} else {
				// A miss calls PaintEnd, closing the stroke just as the end of a touch does.
				mMakeupKit.PaintEnd();
			}
		}
		
		public void ProcessMakeupEnd () {
			
			// This method and the ones below do nothing until a kit exists.
			if (mMakeupKit == null) {
				return;
			}
			
			mMakeupKit.PaintEnd();
		}
		
		public void ResetCurrentStepType () {
			
			if (mMakeupKit == null) {
				return;
			}
			
			mMakeupKit.ResetCurrentLayer();
		}
		
		public void SetCurrentCanvasLayerId (int pId) {
			if (mMakeupKit == null) {
				return;
			}
			
			mMakeupKit.SetCurrentCanvasLayer(pId);			
		}
		
		public void ResetAll () {
			if (mMakeupKit == null) {
				return;
			}
			
			mMakeupKit.Reset();
		}
	}
	
	/// <summary>
	/// Holds one makeup step's layer and textures. GameMakeupController unloads the textures when
	/// the step is replaced or cleaned.
	/// </summary>
	public class MakeupStepData {
		public MakeupStepType stepType;
		public string stepName;
		public int layerId;
		public Texture2D brushMask;
		public Texture2D eraseMask;
		public Texture2D canvasMask;
		public Texture2D patternMask;
		public CocoMakeupPattern.FillMode patternFillMode;
	}
}
