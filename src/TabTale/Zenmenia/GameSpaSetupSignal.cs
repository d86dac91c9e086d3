using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sets up the spa for the given character transform.
	/// </summary>
	public class GameSpaSetupSignal : strange.extensions.signal.impl.Signal<Transform> {}
}
