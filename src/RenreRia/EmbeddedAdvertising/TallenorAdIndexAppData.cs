/*
 * Parses one promoted-app entry of an ad index JSON into a read-only record. The static PhaseData
 * is the only way to build an instance, since the constructor is private. It reads each field
 * through TallenorAdHelper, passing both a plain key and a platform-suffixed key. Localized fields
 * are read from nested objects using a default-language key and the given language. Callers get
 * null back when the input object is null.
 */
using Boomlagoon.JSON;


namespace RenreRia.EmbeddedAdvertising
{
    public class TallenorAdIndexAppData
    {
        private const string mBundleIdKey = "bundle_id";
        private const string mUrlSchemeKey = "url_scheme";
        private const string mIdKey = "id";
        private const string mIconKey = "icon";
        private const string mPromotionUrlKey = "promotion_url";
        private const string mPromotionUrlDeepKey = "promotion_url_deep";
        private const string mNameKey = "name";
        private const string mDescriptionKey = "description";
        private const string mContentImageKey = "content_image";


        /// <summary>
        /// Private so that instances come only from PhaseData.
        /// </summary>
        private TallenorAdIndexAppData()
        {
        }


        public string BundleId
        {
            get;
            private set;
        }

        public string UrlScheme
        {
            get;
            private set;
        }

        public long Id
        {
            get;
            private set;
        }

        public string Icon
        {
            get;
            private set;
        }

        public string PromotionUrl
        {
            get;
            private set;
        }

        public string PromotionUrlDeep
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public string ContentImage
        {
            get;
            private set;
        }


        /// <summary>
        /// Returns null with a warning when pJo is null; otherwise it always returns a new, filled
        /// record.
        /// </summary>
        public static TallenorAdIndexAppData PhaseData(JSONObject pJo, string pPlatform, string pLanguage)
        {
            if (pJo == null)
            {
                UnityEngine.Debug.LogWarning("TallenorAdIndexAppData->PhaseData: json object is NULL !");
                
                return null;
            }

            TallenorAdIndexAppData phasedData = new TallenorAdIndexAppData();

            // Each platform-dependent field passes the base key and its platform variant, for
            // example "bundle_id" and "bundle_id_ios" when pPlatform is "ios".
            phasedData.BundleId = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mBundleIdKey, mBundleIdKey + "_" + pPlatform);
            phasedData.UrlScheme = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mUrlSchemeKey, mUrlSchemeKey + "_" + pPlatform);
            // The helper's number is cast to long, so any fractional part is dropped.
            phasedData.Id = (long)TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mIdKey, mIdKey + "_" + pPlatform);

            phasedData.Icon = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mIconKey, mIconKey + "_" + pPlatform);
            phasedData.PromotionUrl = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mPromotionUrlKey, mPromotionUrlKey + "_" + pPlatform);
            phasedData.PromotionUrlDeep = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mPromotionUrlDeepKey, mPromotionUrlDeepKey + "_" + pPlatform);

            // Name is stored as a nested object keyed by language rather than as a plain string.
            JSONObject innerDataJo = TallenorAdHelper.PhaseObjectFromJSONObject(pJo, mNameKey);
            // A missing name object yields string.Empty instead of null.
            phasedData.Name = (innerDataJo == null) ? (string.Empty) : (TallenorAdHelper.PhaseStringFromJSONObject(innerDataJo, TallenorAdHelper.DataKey_Language_Default, pLanguage));

            // The content image is localized the same way as the name, reusing the same variable.
            innerDataJo = TallenorAdHelper.PhaseObjectFromJSONObject(pJo, mContentImageKey);
            phasedData.ContentImage = (innerDataJo == null) ? (string.Empty) : (TallenorAdHelper.PhaseStringFromJSONObject(innerDataJo, TallenorAdHelper.DataKey_Language_Default, pLanguage));

            return phasedData;
        }
    }
}
