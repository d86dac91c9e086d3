/*
 * Looks up reward configuration entries by id in the inherited _configs collection. Each getter
 * fetches the entry's Clone through GetById and returns one field of it.
 */
using System.Linq;
using System.Collections.Generic;

namespace TabTale
{
    public class RewardConfigModel : ConfigModel<RewardConfigData>
    {
        [Inject]
        public RewardItemConfigModel rewardItemConfigModel { get; set; }

        public RewardConfigModel() {}

        /// <summary>
        /// Matches on GetId with ==, so ids compare by exact ordinal string equality. Every getter
        /// below repeats this lookup and Clone on each call.
        /// </summary>
        public RewardConfigData GetById(string id)
        {
            return  _configs.FirstOrDefault(x=>x.GetId() == id).Clone() as RewardConfigData;
        }

        public RewardType GetRewardType(string id)
        {
            RewardConfigData rcd = GetById(id);
            return rcd.rewardType;
        }

        public List<GameElementData> GetRestrictions(string id)
        {
            RewardConfigData rcd = GetById(id);
            return rcd.restrictions;
        }

        /// <summary>
        /// Returns the delays list held by the cloned entry.
        /// </summary>
        public List<int> GetDelays(string id)
        {
            RewardConfigData rcd = GetById(id);
            return rcd.delays;
        }

        public DelayType GetDelayType(string id)
        {
            RewardConfigData rcd = GetById(id);
            return rcd.delayType;
        }
    }
}
