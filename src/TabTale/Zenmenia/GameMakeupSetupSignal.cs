using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sets up painting for a makeup or nail category with the item's texture.
	/// </summary>
	public class GameMakeupSetupSignal : strange.extensions.signal.impl.Signal<AssetCategoryType,Texture2D> {}
}
