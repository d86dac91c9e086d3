namespace TabTale.Zenmenia
{
	/// <summary>
	/// Asks for the dress codes.
	/// </summary>
	public class RequestDressCodesSignal : strange.extensions.signal.impl.Signal {}
}
