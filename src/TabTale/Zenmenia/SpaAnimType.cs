namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sent as int through RequestPlayAnimSignal, in the same number range as the plain values the makeup
	/// scene sends (3 start, 4 end of a tool use).
	/// </summary>
	public enum SpaAnimType
	{
		Prepare = 3,
		Finish = 4,
		StagePrepare = 5,
		StageFinished = 6,
		FinishDone = 7,
		PaintClean = 8,
	}
}
