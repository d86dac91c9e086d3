namespace TabTale.Zenmenia
{
	/// <summary>
	/// Compared by name with an item's basicType property.
	/// </summary>
	public enum AssetBasicType
	{
		Basic,
	}
}
