namespace TabTale.Zenmenia
{
	public enum PhotoBgType
	{
		StudioBg,
		ImageBg,
		RealBg_FrontCamera,
		RealBg_BackCamera,
	}
}
