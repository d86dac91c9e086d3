using System;
using System.IO;
using Boomlagoon.JSON;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The game's text table, read once from Data/Localization.json (language -> key -> text). Until a
	/// language has been set, English is used; a key missing in the language falls back to English, and a
	/// key missing there too is given back as it is.
	/// </summary>
	public static class GameLocalization
	{
		public const string DefaultLanguage = "language_en";

		public static bool localizationHasBeenSet = false;

		private static string mLanguage = DefaultLanguage;
		private static JSONObject mTable;

		public static string language
		{
			get { return localizationHasBeenSet ? mLanguage : DefaultLanguage; }
			set { mLanguage = string.IsNullOrEmpty(value) ? DefaultLanguage : value; }
		}

		public static string Get(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return key;
			}
			string tText;
			if (Lookup(language, key, out tText) || Lookup(DefaultLanguage, key, out tText))
			{
				return tText;
			}
			return key;
		}

		private static bool Lookup(string pLanguage, string pKey, out string pText)
		{
			JSONValue tTexts = Table[pLanguage];
			JSONValue tText = tTexts != null ? tTexts.Obj[pKey] : null;
			pText = tText != null ? tText.Str : null;
			return tText != null;
		}

		private static JSONObject Table
		{
			get
			{
				if (mTable == null)
				{
					string tPath = Path.Combine(Path.Combine(AppContext.BaseDirectory, "Data"), "Localization.json");
					mTable = File.Exists(tPath) ? JSONObject.Parse(File.ReadAllText(tPath)) : new JSONObject();
				}
				return mTable;
			}
		}
	}
}
