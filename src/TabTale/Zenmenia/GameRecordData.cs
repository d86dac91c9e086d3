/*
 * Plain saved record of per-install progress: the last seen app version, play counters, one-time
 * flags, ";"-joined marker strings and three string-keyed dictionaries for ad-hoc int, bool and
 * string values. GameRecordStateModel reads and writes these fields and calls Save after changes.
 * Clone copies every field and gives the copy its own dictionaries.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace TabTale.Zenmenia
{
    public class GameRecordData : IStateData
    {
        /// <summary>
        /// GameRecordStateModel parses this with System.Version, so it must stay in dotted numeric
        /// form. The default "0.0.0" makes a fresh record compare lower than any higher current
        /// version.
        /// </summary>
        public string appVersion = "0.0.0";
        public int totalTime;
        public int totalSessionNum;
        /// <summary>
        /// Built by appending ";" plus a tip name, so any non-empty value starts with ";".
        /// </summary>
        public string finishedPhotoGestureTips = string.Empty;
        public bool firstRateUsByDance;
        public bool firstMainEndRateUsUsed;
        public bool firstMsgShowed;
        public bool firstMsgTwoNextShowed;
        public bool dailyInvitationShowed;
        /// <summary>
        /// Set to the local time when the record is created. The model exposes it as nextDailyTime.
        /// </summary>
        public DateTime dailyTime = DateTime.Now;
        /// <summary>
        /// ";"-prefixed list of scene names appended by GameRecordStateModel.SetFirstEnteredScene.
        /// </summary>
        public string firstEnterScenes = string.Empty;
        /// <summary>
        /// ";"-prefixed list of category names maintained by
        /// GameRecordStateModel.setFirstClickCategory.
        /// </summary>
        public string firstClickCategory = string.Empty;
        public int teachStepIndex;
        public int enterPillowFightSceneNum;
        public int clickNumVbutton;
        /// <summary>
        /// JSON produced by TallenorCharacterRecordData.ToJsonString.
        /// </summary>
        public string characterRecordData = string.Empty;
        public int isGodOrReset;
        public Dictionary<string, int> intKeyValueDic = new Dictionary<string, int>();
        public Dictionary<string, bool> boolKeyValueDic = new Dictionary<string, bool>();
        public Dictionary<string, string> stringKeyValueDic = new Dictionary<string, string>();
        public int totalPurchaseNum;
        public int dailyInvitationNum;

        public GameRecordData()
        {
        }

        #region IState implementation

        public string GetStateName()
        {
            return "GameRecordState";
        }

        public override string ToString()
        {
            // Both string forms report only appVersion, under the label "id".
            return "GameRecordState: id=" + appVersion;
        }

        public string ToLogString()
        {
            return "GameRecordState: id=" + appVersion;
        }

        #endregion

        public IStateData Clone()
        {
            GameRecordData state = new GameRecordData();
            state.appVersion = appVersion;
            state.totalTime = totalTime;
            state.totalSessionNum = totalSessionNum;
            state.firstRateUsByDance = firstRateUsByDance;
            state.finishedPhotoGestureTips = finishedPhotoGestureTips;
            state.firstMainEndRateUsUsed = firstMainEndRateUsUsed;
            state.dailyTime = dailyTime;
            state.firstMsgShowed = firstMsgShowed;
            state.firstMsgTwoNextShowed = firstMsgTwoNextShowed;
            state.dailyInvitationShowed = dailyInvitationShowed;
            state.firstEnterScenes = firstEnterScenes;
            state.firstClickCategory = firstClickCategory;
            state.teachStepIndex = teachStepIndex;
            state.enterPillowFightSceneNum = enterPillowFightSceneNum;
            state.clickNumVbutton = clickNumVbutton;
            state.dailyInvitationNum = dailyInvitationNum;
            state.totalPurchaseNum = totalPurchaseNum;
            state.characterRecordData = characterRecordData;
            state.isGodOrReset = isGodOrReset;
            // The dictionaries are copied into new instances, and their int, bool and string
            // values are immutable, so the copy shares no mutable state with this record.
            state.intKeyValueDic = new Dictionary<string, int>(intKeyValueDic);
            state.boolKeyValueDic = new Dictionary<string, bool>(boolKeyValueDic);
            state.stringKeyValueDic = new Dictionary<string, string>(stringKeyValueDic);
            return state;
        }

   

    }
}
