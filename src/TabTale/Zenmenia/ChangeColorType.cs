namespace TabTale.Zenmenia
{
	/// <summary>
	/// What the color buttons do: reset to the default color, show, or hide.
	/// </summary>
	public enum ChangeColorType
	{
		BeDefault,
		Appear,
		Disappear,
	}
}
