namespace TabTale.Zenmenia
{
	/// <summary>
	/// The animator's TPose integer: pose n has the value n, 0 is idle.
	/// </summary>
	public enum TPoesAniValue
	{
		AniValue_TPoes1 = 1,
		AniValue_TPoes2 = 2,
		AniValue_TPoes3 = 3,
		AniValue_TPoes4 = 4,
		AniValue_TPoes5 = 5,
	}
}
