/*
 * Static answers to platform and device questions for a build whose Platform is the constant
 * GooglePlay: screen-based asset suffixes, resource loading that prefers a device-specific
 * variant, streaming-assets URLs, UI language detection, a coroutine that reports an expansion
 * result, and store URLs. DeviceAssetSuffix works through IsLowEndDevice and IsHighEndDevice down
 * to the resolution checks, and LoadResourceMatchDevice builds on that suffix. Language and
 * EmbeddedPathProtocalHeader branch on Application.platform at run time. Because Platform never
 * changes, the store URL helpers always take its branch.
 */
using UnityEngine;
using System.Collections;
using System;

namespace RenreRia.GlobalCommon
{
	public class TallenorPlatformSpecialSettings
	{	
		public static string		UUID						{
																	get {							
																		return "Android";
																	}
																}

		// --------------------------------------------------------------------------------
		// Definitions
		// --------------------------------------------------------------------------------

		// Device & Platform

		public static bool			IsVideoSupported			{  get { return false;} }

		public static bool			IsIOS5						{
																	get {
																		// Example: "iPhone OS 5.1.1" becomes "5.1.1", only
																		// its first character "5" is parsed, and the result
																		// is true; if parsing fails, lVersion stays 0 and
																		// the result is false.
																		string lOSVersion = UnityEngine.SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
																		int lVersion = 0;
																		Int32.TryParse(lOSVersion.Substring(0, 1), out lVersion);
																		return (lVersion == 5);
																	}
																}

		/// <summary>
		/// This resolves to IsLowResolutionDevice, which returns false, so the low-end branch of
		/// DeviceAssetSuffix is never taken.
		/// </summary>
		public static bool			IsLowEndDevice				{ get { return IsLowResolutionDevice; } }

		public static bool			IsHighEndDevice				{ get { return IsHighResolutionDevice; } }

		public static bool			IsLowResolutionDevice		{
																	get {
																		return false;
																	}
																}
		
		public static bool			IsHighResolutionDevice		{
																	get {
																		// The comparison is strictly greater: a screen 1024
																		// pixels high is not high resolution, while one 1536
																		// pixels high is.
																		return (Screen.height > 1024);
																	}
																}

		public static bool			CameraDeviceIsAvailable		{ get { return true; } }

		public static string		LocalPathProtocalHeader		{ get { return "file://"; } }

		public static string		EmbeddedPathProtocalHeader	{
																	get {																		
																		switch (Application.platform)
																		{
																			case RuntimePlatform.WindowsEditor:
																			case RuntimePlatform.IPhonePlayer:
																			case RuntimePlatform.OSXEditor:
																			case RuntimePlatform.WP8Player:
																				return LocalPathProtocalHeader;
																		}										
																		return string.Empty;
																	}
																}

		public static string		AssetEmbeddedRootUrl		{ get { return EmbeddedPathProtocalHeader + Application.streamingAssetsPath + "/"; } }

		public static string		DefaultImageFormat			{ get { return "png"; } }

		public static string		LowEndDeviceAssetSuffix		{ get { return "_1x"; } }
		
		public static string		HightEndDeviceAssetSuffix	{ get { return "_4x"; } }

		/// <summary>
		/// A screen 1536 pixels high gives "_4x"; at 1024 or below the suffix is empty, because the
		/// low-end check is always false.
		/// </summary>
		public static string		DeviceAssetSuffix			{
																	get {
																		if (IsLowEndDevice) return LowEndDeviceAssetSuffix;
																		else if (IsHighEndDevice) return HightEndDeviceAssetSuffix;
																		return string.Empty;
																	}
																}

		public static T				LoadResourceMatchDevice<T>(string pResName)
																	where T:UnityEngine.Object
		{
			// Example: "Brush" on a high-resolution screen tries "Brush_4x" first; if that is
			// missing or not a T, plain "Brush" is loaded, and null is returned when neither
			// exists.
			T resObj = Resources.Load(pResName + DeviceAssetSuffix, typeof(T)) as T;
			if (resObj != null) return resObj;
			resObj =  Resources.Load(pResName, typeof(T)) as T;	// fall back
			return resObj;
		}

		public static TallenorPlatform	Platform			{
																	get {
																		return TallenorPlatform.GooglePlay;
																	}
																}
		public static TallenorLanguage	Language			{
																	get {
																		switch (Application.platform)
																		{
																			case RuntimePlatform.Android:
																				{
																					// The checks compare against underscore-joined
																					// codes: "zh_CN" must match exactly, while Japanese
																					// and Korean match by prefix. Anything unmatched,
																					// such as "zh_SG", falls through to English.
																					string lLanguageStr = RenreRiaAndroid.GetCurrentLanguage();
																					if(lLanguageStr == "zh_CN") return TallenorLanguage.ChineseSimplified;
																					if(lLanguageStr.StartsWith("ja")) return TallenorLanguage.Japanese;
																					if(lLanguageStr.StartsWith("ko")) return TallenorLanguage.Korean;
																					if(lLanguageStr.StartsWith("zh_TW") || lLanguageStr.StartsWith("zh_HK")) return TallenorLanguage.ChineseTraditional;
																				}
																				break;
																			default:
																				// Off Android only three system languages are
																				// mapped, and SystemLanguage.Chinese always becomes
																				// Simplified; every other language falls back to
																				// English.
																				SystemLanguage lLanguage = Application.systemLanguage;																				
																				switch (lLanguage)
																				{
																					case SystemLanguage.Chinese: return TallenorLanguage.ChineseSimplified;
																					case SystemLanguage.Japanese: return TallenorLanguage.Japanese;
																					case SystemLanguage.Korean: return TallenorLanguage.Korean;
																					default: break;
																				}
																				break;
																		}
																		return TallenorLanguage.English;
																	}
																}

		/// <summary>
		/// This must be run as a coroutine. Both branches wait one frame, then pEndAction receives
		/// false on Android and true elsewhere; a null callback is skipped.
		/// </summary>
		public static IEnumerator	DownloadExpansion(Action<bool> pEndAction)
		{
			bool lResult = false;
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					{
						yield return null;
					}
					break;
				default:
					{
						yield return null;
						lResult = true;
					}
					break;
			}

			if (pEndAction != null) pEndAction(lResult);
		}

		// --------------------------------------------------------------------------------
		// Platform relative methods
		// --------------------------------------------------------------------------------

		private static string		AppStoreUrl(string	pAppPackageName,
												long	pAppId = -1)
		{
			// With Platform fixed to GooglePlay, this returns the Play store page for a non-empty
			// package name and an empty string otherwise; pAppId is used only in the iOS branch,
			// where it must be positive.
			switch (Platform)
			{
				case TallenorPlatform.iOS:			
					if (pAppId > 0) return "https://itunes.apple.com/app/id" + pAppId + "?mt=8";
					else break;
				case TallenorPlatform.Amazon:
					if (!string.IsNullOrEmpty(pAppPackageName)) return "http://www.amazon.com/gp/mas/dl/android?p=" + pAppPackageName;
					else break;
				case TallenorPlatform.GooglePlay:						
					if (!string.IsNullOrEmpty(pAppPackageName)) return "https://play.google.com/store/apps/details?id="+ pAppPackageName;
					else break;
			}
			return string.Empty;
		}

		private static string		AppStoreDeepUrl(string	pAppPackageName,
													long	pAppId = -1)
		{
			// There is no GooglePlay case here, so with the current Platform the result is always
			// an empty string.
			switch (Platform)
			{
				case TallenorPlatform.iOS:	
					if (pAppId > 0) return "itms-apps://itunes.apple.com/app/id" + pAppId + "?mt=8";
					else break;
				case TallenorPlatform.Amazon:
					if (!string.IsNullOrEmpty(pAppPackageName)) return "amzn://apps/android?p=" + pAppPackageName;
					else break;
			}
			return string.Empty;
		}
	}
}
