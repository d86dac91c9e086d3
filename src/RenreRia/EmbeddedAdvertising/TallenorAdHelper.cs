using Boomlagoon.JSON;
using RenreRia.GlobalCommon;


namespace RenreRia.EmbeddedAdvertising
{
    /// <summary>
    /// Reads values out of the app-shelf JSON. Every reader takes one or more keys: later keys are
    /// the more particular ones (a platform-suffixed key, a language key) and are tried first, and
    /// the earlier keys are their fall-backs. A key whose value has another type counts as absent.
    /// </summary>
    public static class TallenorAdHelper
    {
        public const string DataKey_Language_Default = "en";


        /// <summary>
        /// The suffix of platform keys, e.g. "bundle_id_" + DataKey_Platform.
        /// </summary>
        public static string DataKey_Platform
        {
            get
            {
                switch (TallenorPlatformSpecialSettings.Platform)
                {
                    case TallenorPlatform.iOS:
                        return "ios";
                    case TallenorPlatform.Amazon:
                        return "amazon";
                }
                return "googleplay";
            }
        }

        /// <summary>
        /// The key of the device's language in the language objects ("name", "content_image").
        /// </summary>
        public static string DataKey_Language
        {
            get
            {
                switch (TallenorPlatformSpecialSettings.Language)
                {
                    case TallenorLanguage.ChineseSimplified:
                        return "zh_CN";
                    case TallenorLanguage.ChineseTraditional:
                        return "zh_TW";
                    case TallenorLanguage.Japanese:
                        return "ja";
                    case TallenorLanguage.Korean:
                        return "ko";
                }
                return DataKey_Language_Default;
            }
        }


        /// <summary>
        /// Empty, never null, when no key holds a string.
        /// </summary>
        public static string PhaseStringFromJSONObject(JSONObject pJo, params string[] pKeys)
        {
            JSONValue value = PhaseValueFromJSONObject(pJo, JSONValueType.String, pKeys);
            return (value == null) ? string.Empty : value.Str;
        }

        /// <summary>
        /// 0 when no key holds a number.
        /// </summary>
        public static double PhaseNumberFromJSONObject(JSONObject pJo, params string[] pKeys)
        {
            JSONValue value = PhaseValueFromJSONObject(pJo, JSONValueType.Number, pKeys);
            return (value == null) ? 0 : value.Number;
        }

        public static JSONObject PhaseObjectFromJSONObject(JSONObject pJo, params string[] pKeys)
        {
            JSONValue value = PhaseValueFromJSONObject(pJo, JSONValueType.Object, pKeys);
            return (value == null) ? null : value.Obj;
        }

        public static JSONArray PhaseArrayFromJSONObject(JSONObject pJo, params string[] pKeys)
        {
            JSONValue value = PhaseValueFromJSONObject(pJo, JSONValueType.Array, pKeys);
            return (value == null) ? null : value.Array;
        }


        private static JSONValue PhaseValueFromJSONObject(JSONObject pJo, JSONValueType pType, string[] pKeys)
        {
            if ((pJo == null) || (pKeys == null))
            {
                return null;
            }

            for (int i = pKeys.Length - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(pKeys[i]) || !pJo.ContainsKey(pKeys[i]))
                {
                    continue;
                }

                JSONValue value = pJo[pKeys[i]];
                if ((value != null) && (value.Type == pType))
                {
                    return value;
                }
            }

            return null;
        }
    }
}
