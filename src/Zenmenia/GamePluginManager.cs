/*
 * Runs app-wide setup and analytics logging from one view. OnRegister builds the camera-flip
 * device lists, starts the session timer and adds one to the session count. It then picks the UI
 * language and writes it to GameLocalization before dispatching the notification and dress-code
 * requests. Update then adds one to recordStateModel.totalTime every 60 seconds. The remaining
 * public methods build event names and parameters from GetFlurryStringBySceneId and pass them to
 * the injected analytics service, with a fresh parameter dictionary on each call. The camera
 * properties return 1 or -1 scale factors from platform and device model, and they need OnRegister
 * to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace TabTale.Zenmenia
{
    public class GamePluginManager : GameView
    {
        [Inject]
        public RequestGeneralLocalNotificationSignal requestGeneralLocalNotificationSignal { get; set; }

        [Inject]
        public RequestDressCodesSignal requestDressCodesSignal { get; set; }

        [Inject]
        public DressCodesChangeSignal dressCodesChangeSignal { get; set; }

        [Inject]
        public TabTale.Analytics.IAnalyticsService flurryAnalystics { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }


        [Inject]
        public GameData gameData { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();

            // Each time the dress codes change, the new master and deputy properties are logged.
            dressCodesChangeSignal.AddListener(DressUpCodeRequiredFlurry);

            // The device lists are created here; reading any camera scale property before
            // OnRegister would hit null lists.
            InitScaleReverseDevices();
            InitRecordTime();
            InitLanguage();

            // These requests run after the language is set, so their handlers see the chosen
            // localization.
            requestGeneralLocalNotificationSignal.Dispatch();

            requestDressCodesSignal.Dispatch();

        }

        protected override void OnUnRegister()
        {
            dressCodesChangeSignal.RemoveListener(DressUpCodeRequiredFlurry);
            base.OnUnRegister();
        
        }

        void Update()
        {
            CheckRecordTime();
        }

        #region Screenshot

        /// <summary>
        /// 存储的临时路径
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        public string ScreenshotPath(string pName)
        {
            // Example: a name "shot" gives temporaryCachePath/shot.png, using the platform's path
            // separator.
            return System.IO.Path.Combine(Application.temporaryCachePath, pName + ".png");
        }

        #endregion

        #region Camera Scale Reverse

        /// <summary>
        /// Each list holds device-model substrings; a match flips the sign of the matching scale
        /// axis once.
        /// </summary>
        private List<string> listFrontCamScaleXReverseDevices;

        private List<string> listFrontCamScaleYReverseDevices;

        private List<string> listBackCamScaleXReverseDevices;

        private List<string> listBackCamScaleYReverseDevices;

        void InitScaleReverseDevices()
        {
            listFrontCamScaleXReverseDevices = new List<string>();
            listFrontCamScaleYReverseDevices = new List<string>();
            listBackCamScaleXReverseDevices = new List<string>();
            listBackCamScaleYReverseDevices = new List<string>();

            listFrontCamScaleXReverseDevices.Add("Amazon KF");
            listFrontCamScaleXReverseDevices.Add("KFJW");

            listFrontCamScaleYReverseDevices.Add("Amazon KF");
            listFrontCamScaleYReverseDevices.Add("KFJW");

            listBackCamScaleXReverseDevices.Add("Amazon KF");
            listBackCamScaleXReverseDevices.Add("Nexus 5X");

            listBackCamScaleYReverseDevices.Add("Amazon KF");
            listBackCamScaleYReverseDevices.Add("Nexus 5X");
        }

        public static T LoadResourceMatchDevice<T>(string pResName) where T : UnityEngine.Object
        {
            T returnObject = Resources.Load(pResName, typeof(T)) as T;

            if (returnObject != null)
                return returnObject;

            returnObject = Resources.Load(pResName, typeof(T)) as T;

            return returnObject;
        }

        public float FrontCamScaleXReverse
        {
            get
            {
                // Android starts mirrored on X (-1). A listed model flips it once more, so a
                // matching Android device returns 1 and a matching non-Android device returns -1.
                float mX = (Application.platform == RuntimePlatform.Android) ? -1 : 1;

                foreach (string tempDevice in listFrontCamScaleXReverseDevices)
                {
                    // Contains is a case-sensitive substring test, so a listed entry matches any
                    // model name that includes it.
                    if (SystemInfo.deviceModel.Contains(tempDevice))
                    {
                        mX = -mX;
                        break;
                    }
                }

                return mX;
            }
        }

        public float FrontCamScaleYReverse
        {
            get
            {
                // Y starts at 1 on every platform and becomes -1 only for a listed model.
                float mY = 1;
                foreach (string tempDevice in listFrontCamScaleYReverseDevices)
                {
                    
                    if (SystemInfo.deviceModel.Contains(tempDevice))
                    {
                        mY = -mY;
                        break;
                    }
                }

                return mY;
            }
        }

        public float BackCamScaleXReverse

        {
            get
            {
                float mX = 1;
                foreach (string tempDevice in listBackCamScaleXReverseDevices)
                {

                    if (SystemInfo.deviceModel.Contains(tempDevice))
                    {
                        mX = -mX;
                        break;
                    }
                }

                return mX;
            }
        }

        public float BackCamScaleYReverse
        {
            get
            {
                // Only the back camera's Y starts at -1 on Android, mirroring the front camera's X
                // rule.
                float mY = (Application.platform == RuntimePlatform.Android) ? -1 : 1;
                foreach (string tempDevice in listBackCamScaleYReverseDevices)
                {
                    
                    if (SystemInfo.deviceModel.Contains(tempDevice))
                    {
                        mY = -mY;
                        break;
                    }
                }

                return mY;
            }
        }

        #endregion

        #region Language

        private GameLanguage mLanguage;

        /// <summary>
        /// 检测语言类型(中国区 日语 韩语),Init in OnRegister() -- init localization variable;
        /// </summary>
        /// <value>The language.</value>
        public GameLanguage Language
        {
            get
            {
                return mLanguage;
            }
        }

        private void InitLanguage()
        {
            // English is the fallback for any locale not matched below.
            mLanguage = GameLanguage.English;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    string language = CocoCommonAndroid.GetCurrentLanguage();
                    // zh_CN is tested before zh_TW and zh_HK. Other Chinese locale codes, such as
                    // zh_SG, match none of these and stay English.
                    if (language.StartsWith("zh_CN"))
                        mLanguage = GameLanguage.ChineseSimplified;
                    else if (language.StartsWith("ja"))
                        mLanguage = GameLanguage.Japanese;
                    else if (language.StartsWith("ko"))
                        mLanguage = GameLanguage.Korean;
                    else if (language.StartsWith("zh_TW") || language.StartsWith("zh_HK"))
                        mLanguage = GameLanguage.ChineseTraditional;
					else if (language.StartsWith("ru"))
						mLanguage = GameLanguage.Russia;

                    break;
                default:
                    // Outside Android, SystemLanguage.Chinese maps to Simplified, and any value
                    // not listed here, including separate traditional-Chinese values, stays
                    // English.
                    switch (Application.systemLanguage)
                    {
                        case SystemLanguage.Japanese:
                            mLanguage = GameLanguage.Japanese;
                            break;
                        case SystemLanguage.Korean:
                            mLanguage = GameLanguage.Korean;
                            break;
                        case SystemLanguage.Chinese:
                            mLanguage = GameLanguage.ChineseSimplified;
                            break;
						case SystemLanguage.Russian:
							mLanguage = GameLanguage.Russia;
							break;
                    }
                    break;
            }

            // The flag is set before the key, and each GameLanguage maps to exactly one
            // localization key, with English as the default.
            GameLocalization.localizationHasBeenSet = true;
            switch (mLanguage)
            {
                case GameLanguage.ChineseSimplified:
                    GameLocalization.language = "language_zh_hans";
                    break;
                case GameLanguage.Japanese:
                    GameLocalization.language = "language_ja";
                    break;
                case GameLanguage.Korean:
                    GameLocalization.language = "language_ko";
                    break;
                case GameLanguage.ChineseTraditional:
                    GameLocalization.language = "language_zh_hant";
                    break;
                case GameLanguage.Russia:
                    GameLocalization.language = "language_ru";
                    break;
                default :
                    GameLocalization.language = "language_en";
                    break;
            }
        }

        #endregion

        public bool IsGFWCustomized
        {
            get
            {
                return false;
            }
        }

		#region Flurry

		private enum ProcessResult
		{
			None
		}

		public void LogEvent(string pEventName)
		{
			Dictionary<string, string> mParameters = new Dictionary<string, string>();
			flurryAnalystics.LogEvent(pEventName, mParameters);
		}

		public void LogStartEvent(string pEventName)
		{
			Dictionary<string, string> mParameters = new Dictionary<string, string>();
			flurryAnalystics.LogStartEvent(pEventName, mParameters);
		}
		public void LogEndEvent(string pEventName)
		{
			Dictionary<string, string> mParameters = new Dictionary<string, string>();
			flurryAnalystics.LogEndEvent(pEventName, mParameters);
		}

		public void LogEvent(string pEventName,string pParaName,string pParaValue)
		{
			Dictionary<string, string> mParameters = new Dictionary<string, string>();
			mParameters.Add(pParaName, pParaValue);
			flurryAnalystics.LogEvent(pEventName, mParameters);
		}

		public void LogStartEvent(string pEventName,string pParaName,string pParaValue)
		{
			Dictionary<string, string> mParameters = new Dictionary<string, string>();
			mParameters.Add (pParaName, pParaValue);
			flurryAnalystics.LogStartEvent(pEventName, mParameters);
		}
		public void LogEndEvent(string pEventName,string pParaName,string pParaValue)
		{
			Dictionary<string, string> mParameters = new Dictionary<string, string>();
			mParameters.Add (pParaName, pParaValue);
			flurryAnalystics.LogEndEvent(pEventName, mParameters);
		}

		public void LogEndSession()
		{
			flurryAnalystics.LogEndSession ();
		}

		#region Game record
		//record the game data.
		private float timeRecord;

		/// <summary>
		/// Interval in seconds between increments of totalTime, so totalTime counts elapsed
		/// 60-second periods.
		/// </summary>
		private const float recorDuration = 60;

		void InitRecordTime()
		{
			// The first increment happens 60 seconds after registration, and each registration
			// counts as a new session.
			timeRecord = Time.time + recorDuration;
			recordStateModel.totalSessionNum++;
		}

		void CheckRecordTime()
		{
			if (timeRecord < Time.time)
			{
				// The next deadline is taken from the current time, not from the old deadline, so
				// a long frame delays later ticks rather than adding several at once.
				timeRecord = Time.time + recorDuration;
				recordStateModel.totalTime++;
			}
		}

		string GetFlurryStringBySceneId(GameSceneId pTargetSceneId)
		{
			// Returned for any scene id not listed below.
			string targetString = "Empty_Scene";
			switch (pTargetSceneId)
			{
				case GameSceneId.Map:
					targetString = "MAP";
					break;
				case GameSceneId.Dress:
					targetString = "Boutique";
					break;
				case GameSceneId.Spa:
					targetString = "SPA";
					break;
				case GameSceneId.MakeUp:
					targetString = "Makeup";
					break;
				case GameSceneId.PhotoStudio:
					targetString = "Photo_Booth";
					break;
				case GameSceneId.TShow:
					targetString = "Fashion_Show";
					break;
				case GameSceneId.Home:
					targetString = "Character_Selection";
					break;
				case GameSceneId.CoverShoot:
					targetString = "Cover_Shoot";
					break;
				case GameSceneId.Haute:
					targetString = "Haute_Couture";
					break;
				case GameSceneId.Mall:
					targetString = "Mall";
					break;
				case GameSceneId.CoverPage:
					targetString = "Cover_Page";
					break;
			}

			return targetString;
        }

		public void PurchaseRecord()
		{
			recordStateModel.totalPurchaseNum++;
			// Session count and play time are logged only on the first purchase; the scene name is
			// logged on every purchase.
			if(recordStateModel.totalPurchaseNum == 1)
			{
				LogEndEvent("On_Purchase","Session_Number",recordStateModel.totalSessionNum.ToString());
				LogEndEvent("On_Purchase","Game_Duration",recordStateModel.totalTime.ToString());
			}

			LogEndEvent("On_Purchase", "Scene_Name", GetFlurryStringBySceneId (gameData.currentSceneId));
		}

		public void CommonButtonClickRecord(string pEventName,string[] pParameterNames,string[] pParameterValues,bool pNeedSceneId)
		{
			if(pNeedSceneId)
			{
				pEventName = GetFlurryStringBySceneId(gameData.currentSceneId) + "_" +  pEventName;
			}

			// One event is logged per parameter pair. pParameterValues must be at least as long as
			// pParameterNames or indexing throws, and an empty name array logs nothing.
			for(int i=0;i<pParameterNames.Length;i++)
			{
				LogEvent(pEventName, pParameterNames[i], pParameterValues[i]);
			}
		}

		public void ButtonRvAvailableRecord(object pParameterValues,object pIndex)
		{
			string tempString = pParameterValues.ToString ();

			string[] filters = new string[] { "Dressup_", "Makeup_" };

			for(int i=0;i<filters.Length;i++)
			{
				if(tempString.Contains(filters[i]))
				{
					tempString = tempString.Replace (filters [i], string.Empty);
				}
			}

			// pIndex must be a boxed int for this unboxing cast. Example: "Dressup_Hat" at index 0
			// in the Dress scene gives "Boutique_Hat_1".
			tempString = GetFlurryStringBySceneId (gameData.currentSceneId) + "_" + tempString + "_" + ((int)pIndex+1).ToString();

			LogEvent ("Rewarded_Videos", "Video_Available_Impression", tempString);
		}

		public void ButtonRvClickedRecord(object pParameterValues,object pIndex)
		{
			string tempString = pParameterValues.ToString ();

			string[] filters = new string[] { "Dressup_", "Makeup_" };

			for(int i=0;i<filters.Length;i++)
			{
				if(tempString.Contains(filters[i]))
				{
					tempString = tempString.Replace (filters [i], string.Empty);
				}
			}

			// Built the same way as the availability record, only logged under a different
			// parameter name.
			tempString = GetFlurryStringBySceneId (gameData.currentSceneId) + "_" + tempString + "_" + ((int)pIndex+1).ToString();

			LogEvent ("Rewarded_Videos", "Video_Clicked", tempString);
        }

		public void StartCurSceneDurationFlurry(GameSceneId pSceneId,bool pLock)
		{
			if(pLock)
			{
				// Locked and unlocked durations are timed as separate events, so the end call must
				// pass the same pLock as the start.
				LogStartEvent (GetFlurryStringBySceneId (pSceneId) + "_duration_locked");
			}
			else
			{
				LogStartEvent (GetFlurryStringBySceneId (pSceneId) + "_duration_unlocked");
			}
		}

		public void ChangeCurSceneDurationFlurry(GameSceneId pSceneId)
		{
			// Ends the locked timing and starts the unlocked one for the same scene, as when the
			// scene becomes unlocked during play.
			LogEndEvent (GetFlurryStringBySceneId (pSceneId) + "_duration_locked");
			LogStartEvent (GetFlurryStringBySceneId (pSceneId) + "_duration_unlocked");
		}

		public void EndCurSceneDurationFlurry(GameSceneId pSceneId,bool pLock)
		{
			if(pLock)
			{
				LogEndEvent (GetFlurryStringBySceneId (pSceneId) + "_duration_locked");
			}
			else
			{
				LogEndEvent (GetFlurryStringBySceneId (pSceneId) + "_duration_unlocked");
			}
		}

		public void SceneBackToMapFlurry(GameSceneId pSceneId)
		{
			LogEvent ("Back_to_Map", "From_Scene", GetFlurryStringBySceneId (pSceneId));
		}

		public void DressUpCodeRequiredFlurry()
		{
			// Logs both current default properties joined by " & " as one parameter value.
			LogEvent ("DressUp_Code_Required", "Code", gameData.CurDefaultMasterProperty + " & " + gameData.CurDefaultDeputyProperty);
		}

		#endregion

		#endregion


	}
}
