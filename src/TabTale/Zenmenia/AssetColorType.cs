namespace TabTale.Zenmenia
{
	/// <summary>
	/// Parsed by name from an item's colorType property.
	/// </summary>
	public enum AssetColorType
	{
		Default,
		Color_Red,
		Color_Powder,
		Color_Purple,
		Color_Navy,
		Color_Blue,
		Color_Young,
		Color_Green,
		Color_Yellow,
		Color_Naturals,
		Color_Orange,
	}
}
