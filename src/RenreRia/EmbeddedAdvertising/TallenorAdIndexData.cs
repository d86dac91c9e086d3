/*
 * Builds the top-level ad index from JSON. It first checks the data version, then reads the update
 * time, main app id and loop delay. Finally it parses each entry of the "more_apps" array into
 * TallenorAdIndexAppData, using the platform and language keys supplied by TallenorAdHelper.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;


namespace RenreRia.EmbeddedAdvertising
{
    public class TallenorAdIndexData
    {
        private const string mDataVersionKey = "version";

        private const string mUpdateTimeKey = "time";
        private const string mMainAppIdKey = "main_app_id";
        private const string mLoopDelayKey = "loop_delay";
        private const string mAppDatasKey = "more_apps";


        /// <summary>
        /// Private so that instances come only from PhaseData.
        /// </summary>
        private TallenorAdIndexData()
        {
        }


        public string UpdateTime
        {
            get;
            private set;
        }

        public long MainAppId
        {
            get;
            private set;
        }

        public double LoopDelay
        {
            get;
            private set;
        }

        /// <summary>
        /// Stays null when the JSON has no "more_apps" array.
        /// </summary>
        public List<TallenorAdIndexAppData> AppDatas
        {
            get;
            private set;
        }


        public static TallenorAdIndexData PhaseData(JSONObject pJo)
        {
            if (pJo == null)
            {
                UnityEngine.Debug.LogWarning("TallenorAdIndexData->PhaseData: json object is NULL !");
                
                return null;
            }

            string dataVersion = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mDataVersionKey);
            // Only the exact string "0.1" is accepted; any other version, or a missing one, makes
            // the whole parse return null.
            if (dataVersion != "0.1")
            {
                UnityEngine.Debug.LogWarning("TallenorAdIndexData->PhaseData: data version [" + dataVersion + "] NOT matched !");

                return null;
            }

            TallenorAdIndexData phasedData = new TallenorAdIndexData();

            phasedData.UpdateTime = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mUpdateTimeKey);
            phasedData.MainAppId = (long)TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mMainAppIdKey);
            phasedData.LoopDelay = TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mLoopDelayKey);

            // Read once here and passed to every app entry.
            string platform = TallenorAdHelper.DataKey_Platform;
            string language = TallenorAdHelper.DataKey_Language;

            JSONArray appDataJas = TallenorAdHelper.PhaseArrayFromJSONObject(pJo, mAppDatasKey);
            if (appDataJas != null)
            {
                // Capacity is preset to the array length, so skipped entries leave some of it
                // unused.
                phasedData.AppDatas = new List<TallenorAdIndexAppData>(appDataJas.Length);
                
                foreach (JSONValue appDataJv in appDataJas)
                {
                    // Null or non-object entries are skipped rather than failing the whole index.
                    if ((appDataJv == null) || (appDataJv.Type != JSONValueType.Object))
                    {
                        continue;
                    }

                    TallenorAdIndexAppData phasedAppData = TallenorAdIndexAppData.PhaseData(appDataJv.Obj, platform, language);
                    // Entries whose parse returns null are left out of the list.
                    if (phasedAppData != null)
                    {
                        phasedData.AppDatas.Add(phasedAppData);
                    }
                }
            }

            return phasedData;
        }
    }
}
