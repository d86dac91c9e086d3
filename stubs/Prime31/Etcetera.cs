// Stand-in for the Prime31 Etcetera plug-in's photo-album picker (EtceteraAndroid, EtceteraAndroidManager; the device is not on this machine).
// The host plays the device: after a prompt it answers with EtceteraAndroidManager.albumChooserSucceeded(file) or albumChooserCancelled().
using System;

public static class EtceteraAndroid
{
	// Name given with the prompt that waits for an answer; null when no prompt is open.
	public static string PendingPrompt { get; internal set; }

	public static void promptForPictureFromAlbum(string name)
	{
		PendingPrompt = name ?? string.Empty;
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> albumChooserSucceededEvent;
	public static event Action albumChooserCancelledEvent;

	// Each answers the open prompt and raises its event; false (and no event) when no prompt is open.
	public static bool albumChooserSucceeded(string pictureFile)
	{
		if (EtceteraAndroid.PendingPrompt == null) return false;
		EtceteraAndroid.PendingPrompt = null;
		if (albumChooserSucceededEvent != null) albumChooserSucceededEvent(pictureFile);
		return true;
	}

	public static bool albumChooserCancelled()
	{
		if (EtceteraAndroid.PendingPrompt == null) return false;
		EtceteraAndroid.PendingPrompt = null;
		if (albumChooserCancelledEvent != null) albumChooserCancelledEvent();
		return true;
	}
}
