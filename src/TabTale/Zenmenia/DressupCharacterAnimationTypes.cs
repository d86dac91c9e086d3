namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sent as int through RequestPlayAnimSignal.
	/// </summary>
	public enum DressupCharacterAnimationTypes
	{
		Dressup = 1,
	}
}
