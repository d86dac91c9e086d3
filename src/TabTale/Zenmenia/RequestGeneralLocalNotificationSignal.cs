namespace TabTale.Zenmenia
{
	/// <summary>
	/// Asks to schedule the game's general local notifications.
	/// </summary>
	public class RequestGeneralLocalNotificationSignal : strange.extensions.signal.impl.Signal {}
}
