namespace TabTale.Zenmenia
{
	public enum PhotoBgType
	{
		StudioBg,
		// The scene manager names the backdrop panels' mode ImageBg; the panels call it StudioBg.
		ImageBg = StudioBg,
		RealBg_FrontCamera,
		RealBg_BackCamera,
	}
}
