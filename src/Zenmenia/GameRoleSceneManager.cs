/*
 * Runs the role-selection scene: four selectable characters are built beside the main dressed
 * character, and the player can spin any of them by dragging or pick one by tapping. OnRegister
 * starts the music, hooks the gesture signals, raises the delayed-load signal and borrows the
 * dress controller's main character. Start then launches CreateCharacter, which waits for that
 * character's clothes, builds the four roles in parallel and only then lowers the delayed-load
 * signal. A tap stores the chosen role in gameData and forwards the matching home character view
 * through buttonSignal, and OnUnRegister undoes the registrations and removes the four roles.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameRoleSceneManager : GameView
	{
		/// <summary>
		/// Assigned in the Inspector; each created role's Animator gets this controller once its
		/// clothes are ready.
		/// </summary>
		public RuntimeAnimatorController runtimeAnimatorController;
		/// <summary>
		/// Handed to every role's GameRoleAnimControllerView in CreateRole.
		/// </summary>
		public GameObject roleSelectedEffect;
		public Camera mainCamera;
		private Vector3 mOrignCharacterEulerAngles = new Vector3(0f, 180f, 0f);
		private Transform mCharacterTrans;
		private bool isCharacterRootEnable;
		private GameCharacterController mMainCharacterController;
		/// <summary>
		/// Home character views found under the object tagged sceneuiroot in Start; a tap searches
		/// them for the one whose characterType equals the newly chosen role.
		/// </summary>
		private GameHomeCharacterView[] tGameHomeCharacterView;

		private GameSceneId mCurSceneId;

		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public GamePlayerDressController dressController { get; set; }
		[Inject]
		public DragGestureSignal dragGestureSignal { get; set; }
		[Inject]
		public TapGestureSignal tapGestureSignal { get; set; }

		[Inject]
		public GameRoleSignal gameRoleSignal { get; set; }
		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }
		[Inject]
		public RequestClothAssetBundleSignal requestAssetBundleSignal { get; set; }

		[Inject]
		public GameDelayLoadLevelSignal gameDelayLoadLevelSignal { get; set; }

		[Inject]
		public GameRoleUiSwitchButtonSignal buttonSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public GamePluginManager pluginManager { get; set; }

		[Inject]
		public GameMainController gameMainController { get; set; }

		/// <summary>
		/// roleName, roleType and rolePosX are parallel: CreateRole reads all three at the same
		/// index, so they must keep the same length and order, and CreateCharacter starts exactly
		/// indices 0 to 3.
		/// </summary>
		private string[] roleName = new string[] {
			"Ada",
			"Bella",
			"Kelly",
			"Regina"
		};

		private GameCharacterTypes[] roleType = new GameCharacterTypes[] {
			GameCharacterTypes.Ada,
			GameCharacterTypes.Bella,
			GameCharacterTypes.Kelly,
			GameCharacterTypes.Regina
		};

		/// <summary>
		/// Local X of each role's parent; together with y -2 and z 8 set in CreateRole, these place
		/// the four roles side by side.
		/// </summary>
		private float[] rolePosX = new float[] {
			996.5f,
			998.8f,
			1001.2f,
			1003.8f
		};

		protected override void OnRegister()
		{
			base.OnRegister();

			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);

			dragGestureSignal.AddListener(ProcessDragGesture);
			tapGestureSignal.AddListener(ProcessTapGesture);

			// Signals a pending load; CreateCharacter dispatches false once all four roles are
			// ready.
			gameDelayLoadLevelSignal.Dispatch(true);

			if (dressController.mCharacterRootTrans == null) {
				dressController.CreateMainCharacter(true);
				isCharacterRootEnable = false;
			}
			// Remembers whether the root was active so OnUnRegister can restore that state after
			// this scene forces it on.
			isCharacterRootEnable = dressController.mCharacterRootTrans.gameObject.activeSelf;
			dressController.mCharacterRootTrans.gameObject.SetActive(true);
			dressController.mCharacterTrans.gameObject.SetActive(true);

			mCharacterTrans = dressController.mCurCharacterTrans;
			mMainCharacterController = dressController.mCurCharacterController;

			// The main character's own animator driver is switched off for this scene and switched
			// back on in OnUnRegister.
			mMainCharacterController.GetComponent<GameAnimtorController>().enabled = false;

			mCurSceneId = gameData.currentSceneId;
			// When the scene is locked, duration tracking starts in locked mode and
			// waitSceneUnlock polls each frame until the lock clears, then reports the change
			// once.
			if(gameMainController.getCurSceneLock)
			{
				pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
				// Started by name so the StopCoroutine(string) call in OnUnRegister can stop it;
				// Unity's string overload only stops coroutines started that way.
				StartCoroutine("waitSceneUnlock");
			}
			else
			{
				pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
			}
	
		}

		IEnumerator<WaitForEndOfFrame> waitSceneUnlock()
		{
			while(gameMainController.getCurSceneLock)
			{
				yield return new WaitForEndOfFrame();
			}
			pluginManager.ChangeCurSceneDurationFlurry(mCurSceneId);
		}
		protected override void OnUnRegister()
		{
			// Each role was created under its roleName, so the same names remove them.
			for (int i = 0; i < roleName.Length; i++)
			{
				dressController.RemoveCharacterController(roleName[i]);
			}

			dragGestureSignal.RemoveListener(ProcessDragGesture);
			tapGestureSignal.RemoveListener(ProcessTapGesture);

			dressController.mCharacterRootTrans.gameObject.SetActive(isCharacterRootEnable);
			mMainCharacterController.GetComponent<GameAnimtorController>().enabled = true;

			// If the scene is still locked, the polling coroutine has not finished, so it is
			// stopped before tracking ends in locked mode.
			if(gameMainController.getCurSceneLock)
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


		protected override void Start()
		{
			base.Start();
			StartCoroutine(CreateCharacter());
			tGameHomeCharacterView = GameObject.FindWithTag("sceneuiroot").GetComponentsInChildren<GameHomeCharacterView>();
		}

		void ProcessDragGesture(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase)
			{
				case ContinuousGesturePhase.Started:
					// Drag start casts a segment from the touch point: Vector3.back times -100
					// points 100 units along +Z, so the first collider on it becomes the drag
					// target and its rotation is saved.
					Vector3 pStart = mainCamera.ScreenToWorldPoint(Input.mousePosition);
					Vector3 pEnd = pStart + Vector3.back * -100;
					RaycastHit pRaycastHit;
					if (Physics.Linecast(pStart, pEnd, out pRaycastHit))
					{
						mTrans = pRaycastHit.collider.transform;
						mOrignEuler = mTrans.localEulerAngles;
					}
					break;
				case ContinuousGesturePhase.Updated:
					if (mTrans != null)
					{
						// Half a degree of yaw per pixel of horizontal drag, negated; for example,
						// a DeltaMove.x of 20 turns the target by -10 degrees about Y.
						mTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
					}
					break;
				case ContinuousGesturePhase.Finished:
					// Vector3.one marks that no rotation is saved; on release the target tweens
					// back to its saved angles over 0.2 seconds and both fields are reset.
					if (mTrans != null && mOrignEuler != Vector3.one)
					{
						LeanTween.rotateLocal(mTrans.gameObject, mOrignEuler, 0.2f);
						mTrans = null;
						mOrignEuler = Vector3.one;
					}
					break;
			}
		}

		Transform mTrans;
		Vector3 mOrignEuler = Vector3.one;
		/// <summary>
		/// Once a role has been chosen, further taps are ignored for the rest of this scene.
		/// </summary>
		bool mHadSelectRole;
		void ProcessTapGesture(TapGesture pTapGesture)
		{
			if (mHadSelectRole)
			{
				return;
			}
			Ray pRay = mainCamera.ScreenPointToRay(pTapGesture.Position);
			RaycastHit pRaycastHit;
			if (Physics.Raycast(pRay, out pRaycastHit))
			{
				Transform pTargetTrans = pRaycastHit.collider.transform;
				// Only objects carrying GameRoleAnimControllerView, which CreateRole adds, report
				// a role type; tapping the already current role changes nothing.
				GameCharacterTypes pTargetChacterType = pTargetTrans.gameObject.GetComponent<GameRoleAnimControllerView>().gameCharacterTypes;
				if( pTargetChacterType != gameData.curRole )
				{
					gameData.curRole = pTargetChacterType;

					for( int i = 0; i < tGameHomeCharacterView.Length; i++ )
					{
						if( tGameHomeCharacterView[i].characterType == gameData.curRole)
						{
							// The flag is set only when a matching home view is found.
							mHadSelectRole = true;
							buttonSignal.Dispatch(tGameHomeCharacterView[i]);
							break;
						}
					}
				}
			}
		}

		IEnumerator<WaitForEndOfFrame> CreateCharacter()
		{
			// Waits for the main character first, since the four roles are created after it.
			while (!dressController.mCurCharacterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}
			// Each CreateRole coroutine calls its callback once after setup, raising tCount; the
			// loop below waits until all four have reported, in whatever order they finish.
			int tCount = 0;
			StartCoroutine(CreateRole(0, () => 
				{
					tCount = tCount + 1;
				}));
			StartCoroutine(CreateRole(1, () => 
				{
					tCount = tCount + 1;
				}));
			StartCoroutine(CreateRole(2, () => 
				{
					tCount = tCount + 1;
				}));
			StartCoroutine(CreateRole(3, () => 
				{
					tCount = tCount + 1;
				}));

			while(tCount < 4)
			{
				yield return new WaitForEndOfFrame();
			}

			// Restores the main character, captured in OnRegister, as the dress controller's
			// current one.
			dressController.mCurCharacterController = mMainCharacterController;

			gameDelayLoadLevelSignal.Dispatch(false);
		}

		IEnumerator<WaitForEndOfFrame> CreateRole(int pIndex,System.Action pOnCreated)
		{
			string pName = roleName[pIndex];
			GameCharacterTypes pTypes = roleType[pIndex];
			float pPosX = rolePosX[pIndex];
			GameCharacterController tCharacterController = dressController.CreateNewCharaterTrans(pName, DressPersonType.coco, 0);
			// The parent is placed at the role's X, scaled by 70 and turned toward the camera,
			// then its pitch is forced to 8 degrees while the yaw and roll from LookAt are kept.
			tCharacterController.transform.parent.localPosition = new Vector3(pPosX, -2, 8);
			tCharacterController.transform.parent.localScale = Vector3.one * 70;
			tCharacterController.transform.parent.transform.LookAt(mainCamera.transform);
			Vector3 tEuler = tCharacterController.transform.parent.transform.localEulerAngles;
			tCharacterController.transform.parent.transform.localEulerAngles = new Vector3( 8, tEuler.y, tEuler.z );
			// Passes the role type and the new controller with false; the loop after it waits each
			// frame until that controller reports all clothes ready.
			gameRoleSignal.Dispatch(pTypes, tCharacterController, false);
			while (!tCharacterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}

			tCharacterController.GetComponent<Animator>().runtimeAnimatorController = runtimeAnimatorController;
			// The default animator driver is disabled, and the added view tags the role with its
			// type so ProcessTapGesture can identify it.
			tCharacterController.gameObject.GetComponent<GameAnimtorController>().enabled = false;

			GameRoleAnimControllerView tGameRoleAnimControllerView = tCharacterController.gameObject.AddComponent<GameRoleAnimControllerView>();
			tGameRoleAnimControllerView.gameCharacterTypes = pTypes;
			tGameRoleAnimControllerView.roleSelectEffect = roleSelectedEffect;
			if(pOnCreated != null)
			{
				pOnCreated();
			}
		}
	}
}
