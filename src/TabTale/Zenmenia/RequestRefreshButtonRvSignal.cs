namespace TabTale.Zenmenia
{
	/// <summary>
	/// Asks the item buttons to refresh their lock and rewarded-video state.
	/// </summary>
	public class RequestRefreshButtonRvSignal : strange.extensions.signal.impl.Signal {}
}
