namespace TabTale.Zenmenia
{
	/// <summary>
	/// Compared by name with the id of an item's asset entries.
	/// </summary>
	public enum DressAssetType
	{
		Model,
		Material,
		Icon,
	}
}
