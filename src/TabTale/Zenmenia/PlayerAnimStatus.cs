namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sent as int through RequestPlayAnimSignal; 0 asks for no special animation.
	/// </summary>
	public enum PlayerAnimStatus
	{
		NONE = 0,
	}
}
