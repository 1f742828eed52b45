/*
 * Declares Strange signal types. Each one carries its listed payload to every listener added with
 * AddListener, and no class adds behaviour beyond its payload types.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class TapGestureSignal : Signal<TapGesture> {}
	public class DragGestureSignal : Signal<DragGesture> {}
	public class PinchGestureSignal : Signal<PinchGesture> {}
	public class SwipeGestureSignal : Signal<SwipeGesture> {}
	public class TwoFingerDragGestureSignal : Signal<TwoFingerDragGesture> {}

	/// <summary>
	/// Sending true holds back GameLoadLevelFinishedSignal after a scene load until false is sent.
	/// </summary>
	public class GameDelayLoadLevelSignal : Signal<bool> {}
	public class GameLoadLevelFinishedSignal : Signal {}
	public class GameSceneLockMaskSignal : Signal<bool> {}
	public class ForbidButtonUITouchSignal : Signal<ButtonLayerType> {}
	public class GameCommonIdButtonSignal : Signal<GameButtonID> {}
	public class ShowUISplashScreenSignal : Signal<Color, float> {}
	public class HideUISplashScreenSignal : Signal<float> {}
	public class RequestGeneralLocalNotificationSignal : Signal {}

	/// <summary>
	/// A character takes targetPersonName when targetBoneTrans is its own transform.
	/// </summary>
	public class InitCharacterSignal : Signal<CocoCharacterData> {}
	/// <summary>
	/// Carries a character name and a group; the named character loads its basic set.
	/// </summary>
	public class RequestAddClothGroupSignal : Signal<string, GameDressGroup> {}
	public class RequestClothAssetBundleSignal : Signal {}
	/// <summary>
	/// Carries a character name and the value for that character's Animator AnimEvent integer.
	/// </summary>
	public class RequestPlayAnimSignal : Signal<string, int> {}
	public class ChangeColorSignal : Signal<Color> {}
	/// <summary>
	/// Carries a role, the character to dress, and whether it is the main one. Only the main one
	/// saves its cloth and then raises GameDesignCharacterFinishedSignal.
	/// </summary>
	public class GameRoleSignal : Signal<GameCharacterTypes, GameCharacterController, bool> {}
	public class GameDesignCharacterFinishedSignal : Signal {}
	public class GameDesignFaceliftSignal : Signal<GameCharacterTypes, GameCharacterController> {}
	public class GameDesignSkinColorByTextureSignal : Signal<GameCharacterTypes, GameCharacterController> {}
	/// <summary>
	/// Carries the chosen role view; each view and role model compares it with itself.
	/// </summary>
	public class GameRoleUiSwitchButtonSignal : Signal<GameHomeCharacterView> {}

	public class CreateUICategorySignal : Signal<GameSceneId> {}
	public class CreateUICategoryItemsSignal : Signal<CocoUICategoryData> {}
	public class UICategoryButtonSelectSignal : Signal<CocoUICategoryData> {}
	public class UICategoryButtonSelectByNameSignal : Signal<string> {}
	public class ShowOrHideToolTipSignal : Signal<AssetCategoryType, bool> {}
	public class RequestRefreshButtonRvSignal : Signal {}

	public class GameSpaSetupSignal : Signal<Transform> {}
	public class MoveModelByPosSignal : Signal<GameObject, Vector3> {}
	public class SpaCleanMainPaintSignal : Signal<AssetCategoryType> {}

	public class GameShowNormalStoreSignal : Signal {}
	/// <summary>
	/// Sent when a store popup closes; GamePopupView then forgets every open store.
	/// </summary>
	public class StorePopupCloseSignal : Signal {}
	public class GameShowRateUsSignal : Signal {}
	public class RateUsCloseSignal : Signal {}
	public class GamePhoneMessageSignal : Signal {}
	/// <summary>
	/// Carries the scene captured when the message popup opened, together with its message type.
	/// </summary>
	public class GamePhoneMessageDestorySignal : Signal<GameSceneId, PhoneMsgType> {}

	public class RequestDressCodesSignal : Signal {}
	public class DressCodesChangeSignal : Signal {}

	public class TShowSendScoreSignal : Signal<int> {}
	public class TShowScoreChangeSignal : Signal<int> {}
	public class TShowCameraEffectSignal : Signal {}
	public class ScoreValueResetSignal : Signal {}
	public class ScoreBarFullSignal : Signal {}

	public class CoverShootSelectCoverSignal : Signal {}
	public class SelectCoverChangeSignal : Signal<CoverIndex> {}
	public class SelectPhotoChangeSignal : Signal<PhotoIndex> {}
	public class PhotoSpriteChangeSingnal : Signal<PhotoIndex, Sprite> {}
}
