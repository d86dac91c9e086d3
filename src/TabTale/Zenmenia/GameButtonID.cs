/*
 * Ids of buttons, sent through GameCommonIdButtonSignal when a button is clicked.
 */
namespace TabTale.Zenmenia
{
	public enum GameButtonID
	{
		GoStore,
		Photo_SwitchToCamera,
		Photo_ChangeCamera,
		Photo_SwitchToImageBg,
		Photo_PickImageByAlbum,
		Photo_ScreenShot,
		Photo_ParticleEffect,
	}
}
