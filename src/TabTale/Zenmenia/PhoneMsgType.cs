namespace TabTale.Zenmenia
{
	/// <summary>
	/// Values follow GameData.curMsg: 100-199 are girl talk (a newer one always replaces an older one),
	/// 200-599 are guide and tip messages, which only a message of equal or higher value replaces.
	/// </summary>
	public enum PhoneMsgType
	{
		None = 0,
		EndDress = 101,
		EndMakeUp = 102,
		EndSpa = 103,
		FirstPlayNextTwo = 200,
	}
}
