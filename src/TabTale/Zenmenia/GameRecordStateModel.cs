/*
 * Wraps the saved GameRecordData (_data) in typed accessors. Every property setter writes its
 * field and then calls Save. The Set methods also save after changing data; the first-click and
 * first-enter methods save only when the stored string actually changes. Scene, category and
 * gesture-tip markers are kept in ";"-joined strings. The Set, Get and Has helpers give
 * string-keyed access to three dictionaries, with fallbacks of -1, false and an empty string.
 * Reading AppIsNewInstalled both checks and updates the stored version.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


namespace TabTale.Zenmenia
{
	public class GameRecordStateModel : StateModel<GameRecordData>
	{

		public GameRecordStateModel()
		{

		}
        #region meta data
        /// <summary>
        /// Reading this has a side effect: when the stored version is lower, part by part as numbers,
        /// it is replaced with the current one and saved. A second read then returns false.
        /// </summary>
        public bool AppIsNewInstalled
        {
            get
            {
                // System.Version throws on strings that are not dotted numbers, so both the stored
                // and the current version must be in that form. Example: stored "1.2.3" and
                // current "1.10.0" give hasNew true, since 2 < 10.
                bool hasNew = new Version(_data.appVersion) < new Version(TallenorCurrentBundleVersion.version);
                if (hasNew)
                {
                    _data.appVersion = TallenorCurrentBundleVersion.version;
                    Save();
                }
                return hasNew;
            }
        }
        public string AppVersion
        {
            get
            {
                // Read-only here; the only writer in this class is AppIsNewInstalled.
                return _data.appVersion;
            }      
        }

        public int totalTime
        {
            get
            {
                return _data.totalTime;
            }
            set
            {
                _data.totalTime = value;
                Save();
            }
        }

        public int totalSessionNum
        {
            get
            {
                return _data.totalSessionNum;
            }
            set
            {
                _data.totalSessionNum = value;
                Save();
            }
        }

        public int totalPurchaseNum
        {
            get
            {
                return _data.totalPurchaseNum;
            }
            set
            {
                _data.totalPurchaseNum = value;
                Save();
            }
        }

        /// <summary>
        /// Trace: stored ";Hat;Shoes" with "Hat" gives ";Hat;Shoes;", which contains ";Hat;", so
        /// the result is false. "Ha" finds no ";Ha;" and returns true. An empty stored string makes
        /// every category first.
        /// </summary>
        public bool firstClickCategory(string pCategory)
        {
            // Stored as ";"-prefixed entries, e.g. ";Hat;Shoes". A category counts as
            // first-clicked while no whole entry holds its name.
            return !(_data.firstClickCategory + ";").Contains(";" + pCategory + ";");
           
        }

        /// <summary>
        /// pIsFirst true removes the category's entry so it counts as first again; false, the
        /// default, records it as clicked. Each branch runs only when the state would change, which
        /// keeps entries unique and skips a needless Save.
        /// </summary>
        public void setFirstClickCategory(string pCategory, bool pIsFirst = false)
        {
            if (pIsFirst && !firstClickCategory(pCategory))
            {
                // Trace removing "Shoes" from ";Hat;Shoes": ";Hat;Shoes;" becomes ";Hat;" after
                // Replace and ";Hat" after TrimEnd, keeping the ";"-prefixed form.
                _data.firstClickCategory = (_data.firstClickCategory + ";").Replace(";" + pCategory + ";", ";").TrimEnd(';');
                Save();
            
            }
            else if (!pIsFirst && firstClickCategory(pCategory))
            {
                _data.firstClickCategory += ";" + pCategory;
                Save();
            }
        }

        public bool firstEnterScene(System.Enum pSceneId)
        {
            // Unlike firstClickCategory, this is a plain substring test on the stored string, with
            // no ";" boundaries.
            return !_data.firstEnterScenes.Contains(pSceneId.ToString());
        }

        public void SetFirstEnteredScene(System.Enum pSceneId, bool pIsFirst = false)
        {
            if (pIsFirst && !firstEnterScene(pSceneId))
            {
                // Replace removes every occurrence of ";" followed by the scene name.
                _data.firstEnterScenes = _data.firstEnterScenes.Replace(";" + pSceneId.ToString(), string.Empty);
                Save();

            }
            else if (!pIsFirst && firstEnterScene(pSceneId))
            {
                // Runs only after firstEnterScene reports the scene as new.
                _data.firstEnterScenes += ";" + pSceneId.ToString();
                Save();
            }
        }

        /// <summary>
        /// Raw ";"-joined string, e.g. ";A;B" after first entering scenes A and then B.
        /// </summary>
        public string EnteredScenesString { get { return _data.firstEnterScenes; } }


        public string GetFinishedPhotoGestureTips()
        {
            return _data.finishedPhotoGestureTips;
        }

        public void SetFinishedPhotoGestureTips(string pGestureTip)
        {
            // Appends without checking for an existing entry, so calling this twice with the same
            // tip stores it twice. GetFinishedPhotoGestureTips returns the raw joined string.
            _data.finishedPhotoGestureTips += ";" + pGestureTip;
            Save();
        }

        public bool firstMainEndRateUsUsed
        {
            get
            {
                return _data.firstMainEndRateUsUsed;
            }
            set
            {
                _data.firstMainEndRateUsUsed = value;
                Save();
            }
        }

        /// <summary>
        /// Backed by the record's dailyTime field.
        /// </summary>
        public DateTime nextDailyTime
        {
            get
            {
                return _data.dailyTime;
            }
            set
            {
                _data.dailyTime = value;
                Save();
            }
        }

        public bool firstMsgShowed
        {
            get
            {
                return _data.firstMsgShowed;
            }
            set
            {
                _data.firstMsgShowed = value;
                Save();
            }
        }

        /// <summary>
        /// Backed by the record's firstMsgTwoNextShowed field.
        /// </summary>
        public bool firstNextTowMsgShowed
        {
            get
            {
                return _data.firstMsgTwoNextShowed;
            }
            set
            {
                _data.firstMsgTwoNextShowed = value;
                Save();
            }
        }

        public bool dailyInvitationShowed
        {
            get
            {
                return _data.dailyInvitationShowed;
            }
            set
            {
                _data.dailyInvitationShowed = value;
                Save();
            }
        }

        /// <summary>
        /// Backed by the record's dailyInvitationNum field.
        /// </summary>
        public int dailyInvitationCount
        {
            get
            {
                return _data.dailyInvitationNum;
            }
            set
            {
                _data.dailyInvitationNum = value;
                Save();
            }
        }

        public int teachStepIndex
        {
            get
            {
                return _data.teachStepIndex;
            }
            set
            {
                _data.teachStepIndex = value;
                Save();
            }
        }

        /// <summary>
        /// Backed by the record's enterPillowFightSceneNum field.
        /// </summary>
        public int enteredPillowFightSceneNum
        {
            get
            {
                return _data.enterPillowFightSceneNum;
            }
            set
            {
                _data.enterPillowFightSceneNum = value;
                Save();
            }
        }

        public int clickNumVbutton
        {
            get
            {
                return _data.clickNumVbutton;
            }
            set
            {
                _data.clickNumVbutton = value;
                Save();
            }
        }

        public TallenorCharacterRecordData GetCharacterRecordData
        {
            get
            {
                // Parses a new object from the stored string on every read, so changes to the
                // result reach the record only through SetCharacterRecord.
                return new TallenorCharacterRecordData(_data.characterRecordData);
            }
        }

        public void SetCharacterRecord(System.Enum pType, List<string> pClothList)
        {
            TallenorCharacterRecordData cRecordData = new TallenorCharacterRecordData(pType.ToString(), pClothList);
            // Replaces the whole stored record with the enum name and cloth list, serialized as
            // JSON.
            _data.characterRecordData = cRecordData.ToJsonString();
			Save();
        }

        public int IsGodOrReset
        {
            get {return _data.isGodOrReset;}
            set { _data.isGodOrReset = value; Save();}
        }

        /// <summary>
        /// Remove followed by Add overwrites an existing key, and a null key throws from
        /// ContainsKey. Save runs on every call, even when the value is unchanged.
        /// </summary>
        public void SetInt(string pTargetKey, int pTargetValue)
        {
            Dictionary<string, int> dic = _data.intKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                dic.Remove(pTargetKey);
            }
            dic.Add(pTargetKey, pTargetValue);

            Save();
        }

        public int GetInt(string pTargetKey)
        {
            Dictionary<string, int> dic = _data.intKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                return dic[pTargetKey];
            }
            // -1 can also be stored, so use HasIntKey to tell a stored -1 from a missing key.
            return -1;
        }

        public bool HasIntKey(string pTargetKey)
        {
            Dictionary<string, int> dic = _data.intKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same overwrite-then-save pattern as SetInt.
        /// </summary>
        public void SetBool(string pTargetKey, bool pTargetValue)
        {
            Dictionary<string, bool> dic = _data.boolKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                dic.Remove(pTargetKey);
            }
            dic.Add(pTargetKey, pTargetValue);

            Save();
        }

        public bool GetBool(string pTargetKey)
        {
            Dictionary<string, bool> dic = _data.boolKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                return dic[pTargetKey];
            }
            // A missing key returns false, the same as a stored false; HasBoolKey tells them
            // apart.
            return false;
        }

        public bool HasBoolKey(string pTargetKey)
        {
            Dictionary<string, bool> dic = _data.boolKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same overwrite-then-save pattern as SetInt.
        /// </summary>
        public void SetString(string pTargetKey, string pTargetValue)
        {
            Dictionary<string, string> dic = _data.stringKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                dic.Remove(pTargetKey);
            }
            dic.Add(pTargetKey, pTargetValue);

            Save();
        }

        public string GetString(string pTargetKey)
        {
            Dictionary<string, string> dic = _data.stringKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                return dic[pTargetKey];
            }
            // A missing key returns an empty string; HasStringKey tells this apart from a stored
            // empty value.
            return string.Empty;
        }

        public bool HasStringKey(string pTargetKey)
        {
            Dictionary<string, string> dic = _data.stringKeyValueDic;
            if (dic.ContainsKey(pTargetKey))
            {
                return true;
            }
            return false;
        }

        #endregion

    }
}
