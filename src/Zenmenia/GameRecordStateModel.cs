/*
 * All persistent state sits in one Record object. The Data property loads it on first access, and
 * each setter changes one field and then rewrites the whole file. Load stamps the running assembly
 * version and saves if the stored one differs, so a new install writes its file at once while
 * newInstalled stays true for the session. IsGodOrReset can drop the cached record so the next
 * access reads the disk again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The game's saved record: read from Application.persistentDataPath + "/DB/game.db" (JSON) on
	/// first use and written back on every change. No file means a new install.
	/// </summary>
	public class GameRecordStateModel
	{
		public class Record
		{
			public string appVersion;
			public bool firstMainEndRateUsUsed;
			public bool firstMsgShowed;
			public bool dailyInvitationShowed;
			public DateTime nextDailyTime;
			public int totalSessionNum;
			public int totalTime;
			public int totalPurchaseNum;
			/// <summary>
			/// Enums are stored as numbers because the options add no string converter. Reordering
			/// GameSceneId or GameCharacterTypes changes what saved records mean.
			/// </summary>
			public List<GameSceneId> enteredScenes = new List<GameSceneId>();
			public GameCharacterRecordData character = new GameCharacterRecordData();
		}

		/// <summary>
		/// Record and GameCharacterRecordData use public fields, which System.Text.Json skips
		/// unless IncludeFields is on.
		/// </summary>
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		Record record;
		bool newInstalled;
		int godOrReset;

		public static string FilePath
		{
			get { return Application.persistentDataPath + "/DB/game.db"; }
		}

		Record Data
		{
			get
			{
				if (record == null)
					Load();
				return record;
			}
		}

		void Load()
		{
			newInstalled = !File.Exists(FilePath);
			record = newInstalled ? new Record() : JsonSerializer.Deserialize<Record>(File.ReadAllText(FilePath), options);
			string version = typeof(GameRecordStateModel).Assembly.GetName().Version.ToString();
			if (record.appVersion != version)
			{
				record.appVersion = version;
				// Save reads the record through Data, which returns the record just assigned here
				// instead of loading again.
				Save();
			}
		}

		void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
		}

		public bool AppIsNewInstalled
		{
			// Reading Data first forces Load, which sets newInstalled.
			get { return Data != null && newInstalled; }
		}

		public string AppVersion
		{
			get { return Data.appVersion; }
		}

		public bool firstMainEndRateUsUsed
		{
			get { return Data.firstMainEndRateUsUsed; }
			set { Data.firstMainEndRateUsUsed = value; Save(); }
		}

		public bool firstMsgShowed
		{
			get { return Data.firstMsgShowed; }
			set { Data.firstMsgShowed = value; Save(); }
		}

		public bool dailyInvitationShowed
		{
			get { return Data.dailyInvitationShowed; }
			set { Data.dailyInvitationShowed = value; Save(); }
		}

		public DateTime nextDailyTime
		{
			get { return Data.nextDailyTime; }
			set { Data.nextDailyTime = value; Save(); }
		}

		public int totalSessionNum
		{
			get { return Data.totalSessionNum; }
			set { Data.totalSessionNum = value; Save(); }
		}

		public int totalTime
		{
			get { return Data.totalTime; }
			set { Data.totalTime = value; Save(); }
		}

		public int totalPurchaseNum
		{
			get { return Data.totalPurchaseNum; }
			set { Data.totalPurchaseNum = value; Save(); }
		}

		public bool firstEnterScene(GameSceneId sceneId)
		{
			return !Data.enteredScenes.Contains(sceneId);
		}

		public void SetFirstEnteredScene(GameSceneId sceneId, bool first)
		{
			// Removing first keeps at most one entry per scene. Passing first = true leaves the
			// scene unmarked.
			Data.enteredScenes.Remove(sceneId);
			if (!first)
				Data.enteredScenes.Add(sceneId);
			Save();
		}

		public GameCharacterRecordData GetCharacterRecordData
		{
			get { return Data.character; }
		}

		public void SetCharacterRecord(GameCharacterTypes characterType, List<string> clothIds)
		{
			Data.character.characterType = characterType;
			// Copied, so later changes to the caller's list are not saved.
			Data.character.clothIds = new List<string>(clothIds);
			Save();
		}

		/// <summary>
		/// State of the debug god / reset button (0 God, 1 Reset, 2 Restart); not saved. At 2 the
		/// save file has been deleted, so the record is read again (as new) on next use.
		/// </summary>
		public int IsGodOrReset
		{
			get { return godOrReset; }
			set
			{
				godOrReset = value;
				if (value == 2)
					record = null;
			}
		}
	}
}
