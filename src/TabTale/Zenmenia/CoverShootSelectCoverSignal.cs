namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sent when the cover selection is done.
	/// </summary>
	public class CoverShootSelectCoverSignal : strange.extensions.signal.impl.Signal {}
}
