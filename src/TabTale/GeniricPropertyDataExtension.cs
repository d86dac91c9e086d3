namespace TabTale
{
	/// <summary>
	/// The game's item settings packed into the id of an item's first property, as
	/// "person=tallenor;version=1;basicType=Basic;colorType=Default;lockDefault=0;tag=Elegant_Lace;scene=Dress".
	/// Keys may come in any order; a missing key leaves an empty string or 0.
	/// </summary>
	public class GeniricPropertyDataExtension
	{
		public string person = string.Empty;
		public int version;
		public string basicType = string.Empty;
		public string colorType = string.Empty;
		public int lockDefault;
		public string tag = string.Empty;
		public string scene = string.Empty;

		public GeniricPropertyDataExtension(string pPropertyId)
		{
			if (string.IsNullOrEmpty(pPropertyId))
				return;
			foreach (string tPair in pPropertyId.Split(';'))
			{
				int tAt = tPair.IndexOf('=');
				if (tAt < 0)
					continue;
				string tKey = tPair.Substring(0, tAt).Trim();
				string tValue = tPair.Substring(tAt + 1).Trim();
				switch (tKey)
				{
				case "person": person = tValue; break;
				case "version": int.TryParse(tValue, out version); break;
				case "basicType": basicType = tValue; break;
				case "colorType": colorType = tValue; break;
				case "lockDefault": int.TryParse(tValue, out lockDefault); break;
				case "tag": tag = tValue; break;
				case "scene": scene = tValue; break;
				}
			}
		}
	}
}
