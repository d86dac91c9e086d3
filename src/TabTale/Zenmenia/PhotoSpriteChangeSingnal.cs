using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The photo whose sprite changed, and the new sprite.
	/// </summary>
	public class PhotoSpriteChangeSingnal : strange.extensions.signal.impl.Signal<PhotoIndex,Sprite> {}
}
