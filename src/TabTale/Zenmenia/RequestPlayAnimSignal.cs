namespace TabTale.Zenmenia
{
	/// <summary>
	/// Character name and the animation number to play (plain numbers or an animation enum cast to int).
	/// </summary>
	public class RequestPlayAnimSignal : strange.extensions.signal.impl.Signal<string,int> {}
}
