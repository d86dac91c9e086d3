using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// What the color buttons should do.
	/// </summary>
	public class ChangeColorButtonSignal : strange.extensions.signal.impl.Signal<ChangeColorType> {}
}
