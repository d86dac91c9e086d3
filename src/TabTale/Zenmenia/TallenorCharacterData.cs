/*
 * Plain data naming a target character's bone, person name, type and index, with a starting dress
 * group that defaults to None.
 */
using UnityEngine;


namespace TabTale.Zenmenia
{
    public class TallenorCharacterData
    {
        public GameDressGroup initDressGroup = GameDressGroup.None;
        public Transform targetBoneTrans;
        public string targetPersonName;
        public DressPersonType targetPersonType;
        public int targetPersonIndex;
    }
}
