namespace TabTale.Zenmenia
{
	/// <summary>
	/// Compared by name with an item's person property.
	/// </summary>
	public enum DressPersonType
	{
		tallenor,
	}
}
