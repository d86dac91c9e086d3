namespace TabTale.Zenmenia
{
	/// <summary>
	/// Hands a newly made character its data; each character checks the bone transform.
	/// </summary>
	public class InitCharacterSignal : strange.extensions.signal.impl.Signal<TallenorCharacterData> {}
}
