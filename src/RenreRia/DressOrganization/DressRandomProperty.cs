namespace RenreRia.DressOrganization
{
	/// <summary>
	/// Entry of TallenorDressConfigMapping.randomProperty; the mapping asset holds no entries here.
	/// </summary>
	[System.Serializable]
	public class DressRandomProperty
	{
	}
}
