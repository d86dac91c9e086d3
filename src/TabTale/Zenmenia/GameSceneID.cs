namespace TabTale.Zenmenia
{
	/// <summary>
	/// Scenes of the game; None is the default of unset fields and parameters.
	/// </summary>
	public enum GameSceneID
	{
		None,
		CoverPage,
		Map,
		Home,
		ChooseGirl,
		Dress,
		MakeUp,
		Spa,
		Nail,
		Party,
		PhotoStudio,
		Pillow_Fight,
		PaintPage,
		Store,
		CoverShoot,
	}
}
