namespace TabTale.Zenmenia
{
	/// <summary>
	/// None is 0 and the four girls are 1 to 4: callers turn a girl index i into (GameCharacterTypes)(i + 1)
	/// and draw Random.Range(1, 5). Saved and parsed back by name.
	/// </summary>
	public enum GameCharacterTypes
	{
		None,
		Ada,
		Bella,
		Kelly,
		Regina,
	}
}
