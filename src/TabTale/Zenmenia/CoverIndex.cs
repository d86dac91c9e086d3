namespace TabTale.Zenmenia
{
	/// <summary>
	/// Visionplay_ID is the default cover and so comes first.
	/// </summary>
	public enum CoverIndex
	{
		Visionplay_ID,
		Ella_ID,
		TallenorBook_ID,
	}
}
