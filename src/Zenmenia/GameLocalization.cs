using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Strings of a language are read from StreamingAssets/Localization/{language}.json (a flat
	/// key -> text object), falling back to English, then to the key itself.
	/// </summary>
	public static class GameLocalization
	{
		const string English = "language_en";

		static string mLanguage = English;
		static Dictionary<string, string> strings;

		public static bool localizationHasBeenSet;

		public static string language
		{
			get { return mLanguage; }
			set
			{
				mLanguage = value;
				strings = null;
			}
		}

		public static string Get(string key)
		{
			if (strings == null)
				strings = Load(mLanguage) ?? Load(English) ?? new Dictionary<string, string>();
			string text;
			return strings.TryGetValue(key, out text) ? text : key;
		}

		static Dictionary<string, string> Load(string lang)
		{
			string path = Path.Combine(Application.streamingAssetsPath, "Localization", lang + ".json");
			return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : null;
		}
	}
}
