/*
 * Saved state holding a list of dress codes as GenericPropertyData, reported under the state name
 * "DressCodesState".
 */
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	public class DressCodesStateData : IStateData
	{
		public List<GenericPropertyData> dressCodes = new List<GenericPropertyData>();
		
		public DressCodesStateData ()
		{
		}
		
		#region IState implementation
		
		public string GetStateName ()
		{
			return "DressCodesState";
		}

        public string ToLogString()
        {
            return string.Format("DressCodesStateData: dresscodes:{0}", dressCodes.ArrayString());
        }
		
		#endregion

        public IStateData Clone()
        {
            DressCodesStateData state = new DressCodesStateData();
            // A new list is built around dressCodes.Clone(), so adding or removing entries on the
            // copy leaves this list unchanged.
            state.dressCodes = new List<GenericPropertyData>(dressCodes.Clone());
            return state;
        }
	}
}
