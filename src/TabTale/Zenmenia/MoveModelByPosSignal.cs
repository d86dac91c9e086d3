using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// The dragged model and the screen position to move it to; -Vector3.forward when the drag ends.
	/// </summary>
	public class MoveModelByPosSignal : strange.extensions.signal.impl.Signal<GameObject,Vector3> {}
}
