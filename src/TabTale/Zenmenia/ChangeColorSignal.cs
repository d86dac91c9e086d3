using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The color to tint the worn clothes with.
	/// </summary>
	public class ChangeColorSignal : strange.extensions.signal.impl.Signal<Color> {}
}
