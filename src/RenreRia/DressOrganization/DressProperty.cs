namespace RenreRia.DressOrganization
{
	/// <summary>
	/// Entry of TallenorDressConfigMapping.dressProperty; the mapping asset holds no entries here.
	/// </summary>
	[System.Serializable]
	public class DressProperty
	{
	}
}
