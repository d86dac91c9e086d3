namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sent when the dress codes changed.
	/// </summary>
	public class DressCodesChangeSignal : strange.extensions.signal.impl.Signal {}
}
