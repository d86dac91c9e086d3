namespace TabTale.Zenmenia
{
	/// <summary>
	/// The newly selected photo.
	/// </summary>
	public class SelectPhotoChangeSignal : strange.extensions.signal.impl.Signal<PhotoIndex> {}
}
