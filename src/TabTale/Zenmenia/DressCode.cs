namespace TabTale.Zenmenia
{
	/// <summary>
	/// A dress style (master property) with the styles that go with it (deputy properties).
	/// </summary>
	public class DressCode
	{
		private string mMasterProperty;
		private string[] mDeputyProperties;

		public DressCode(string pMasterProperty, string[] pDeputyProperties)
		{
			mMasterProperty = pMasterProperty;
			mDeputyProperties = pDeputyProperties;
		}

		public string getMasterProperty()
		{
			return mMasterProperty;
		}

		/// <summary>
		/// One of the deputy properties at random; the master itself when there are none.
		/// </summary>
		public string randromDeputyProperty()
		{
			if (mDeputyProperties == null || mDeputyProperties.Length == 0)
				return mMasterProperty;
			return mDeputyProperties[UnityEngine.Random.Range(0, mDeputyProperties.Length)];
		}
	}
}
