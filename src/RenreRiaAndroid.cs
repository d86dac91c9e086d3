using System.Globalization;

/// <summary>
/// The game's bridge to its Android plug-in. GetCurrentLanguage answers as Android's Locale does,
/// language and country joined by an underscore ("en_US", "zh_CN", "zh_TW"), or the language alone
/// when no country is set; here it reads the current UI culture of the machine.
/// </summary>
public static class RenreRiaAndroid
{
	public static string GetCurrentLanguage()
	{
		CultureInfo tCulture = CultureInfo.CurrentUICulture;
		// The invariant culture has no language.
		if (string.IsNullOrEmpty(tCulture.Name))
			return string.Empty;
		string tLanguage = tCulture.TwoLetterISOLanguageName;
		if (tCulture.IsNeutralCulture)
			return tLanguage;
		return tLanguage + "_" + new RegionInfo(tCulture.Name).TwoLetterISORegionName;
	}
}
