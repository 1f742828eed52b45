namespace TabTale.Zenmenia
{
	public enum GameSceneId
	{
		MainMapScene,
		CoverPage,
		Map,
		Home,
		Dress,
		Haute,
		Mall,
		MakeUp,
		Spa,
		PhotoStudio,
		TShow,
		CoverShoot,
		Store
	}

	public enum AssetCategoryType
	{
		None,
		Dressup_Dress,
		Dressup_Tops,
		Dressup_Bottoms,
		Dressup_Hair,
		Dressup_Shoes,
		Dressup_Earring,
		Dressup_Glasses,
		Dressup_Necklace,
		Dressup_Gloves,
		Dressup_Socks,
		Makeup_Eyebrow,
		Makeup_EyeShadow,
		Makeup_Lipstick,
		Makeup_Lipgloss,
		Makeup_Eyelash,
		Makeup_Eyeline,
		Makeup_Eyecolor,
		Makeup_Cheek,
		Makeup_Painting,
		Spa_Cleanser,
		Spa_Mask,
		Spa_Pimple,
		Spa_PimpleSwab,
		Spa_Nosestrip,
		Spa_Steam,
		Spa_Pouch,
		Spa_Concealer,
		Spa_Perfume
	}

	public enum AssetColorType
	{
		Default,
		Color_Blue,
		Color_Blue1,
		Color_Red,
		Color_Green,
		Color_Purple,
		Color_Yellow
	}

	public enum GameProductId
	{
		FullVersion,
		NoAds,
		DressupItem,
		HauteCouture,
		FashionShow,
		Photo,
		Spa
	}

	public enum GameButtonID
	{
		GoStore,
		TShow_Pause,
		TShow_Pause_Continue,
		TShow_Pause_Map,
		TShow_Finish_OK,
		TShow_Turital_OK
	}

	public enum GameCharacterTypes
	{
		None,
		Ada,
		Bella,
		Kelly,
		Regina
	}

	public enum PhotoIndex
	{
		None = -1,
		Photo0_ID,
		Photo1_ID,
		Photo2_ID
	}

	public enum CoverIndex
	{
		Visionplay_ID,
		Ella_ID,
		CocoBook_ID
	}

	// GameData.curMsg: values in 100..199 replace each other; otherwise the higher value wins.
	public enum PhoneMsgType
	{
		None = 0,
		Idle = 100,
		DailyInviation = 101,
		LoseMain = 200,
		FirstPlay = 300,
		FirstPlayNext = 301,
		FirstPlayNextTwo = 302
	}

	public enum RoleMegaTypes
	{
		Body,
		Head,
		Eyecolor,
		Eyebrow,
		Eyelash
	}

	public enum TShowAniName
	{
		AniName_Stand,
		AniName_Walk,
		AniName_Error,
		AniName_Win,
		AniName_Fall,
		AniName_Fall1,
		AniName_TPoes1,
		AniName_TPoes2,
		AniName_TPoes3,
		AniName_TPoes4,
		AniName_TPoes5
	}

	public enum TPoesAniValue
	{
		AniValue_TPoes1 = 1,
		AniValue_TPoes2,
		AniValue_TPoes3,
		AniValue_TPoes4,
		AniValue_TPoes5
	}

	public enum MapSceneStatus
	{
		None,
		PlayAnim,
		Play,
		ShowRateUs,
		ShowPhoneMsg,
		ShowStore,
		ChangeLevle
	}

	public enum TShowSceneStatus
	{
		None,
		Enter,
		Show,
		Finished
	}

	public enum GameLanguage
	{
		English,
		ChineseSimplified,
		ChineseTraditional,
		Japanese,
		Korean,
		Russia
	}

	public enum ButtonLayerType
	{
		None,
		UI
	}

	public enum GameDressGroup
	{
		Basic
	}

	public enum DressPersonType
	{
		coco
	}

	public enum MakeupStepType
	{
		FacePainting,
		EyeShadow,
		LipGloss,
		PimpleSwab
	}

	public enum MakeupCanvasLayer
	{
		MainMask,
		Omber,
		ConcealerMask,
		CheekRouge,
		EyeRingLeft
	}

	public enum StoreType
	{
		Normal,
		Mini
	}
}
