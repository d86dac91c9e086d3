// Stand-in for the Prime31 Etcetera plug-in's photo-album picker and gallery (EtceteraAndroid, EtceteraAndroidManager; the device is not on this machine).
// The host plays the device: after a prompt it answers with EtceteraAndroidManager.albumChooserSucceeded(file) or albumChooserCancelled().
// The device's gallery is the folder "album" in the engine's data folder (ZENMENIA_DATA).
using System;
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	// Name given with the prompt that waits for an answer; null when no prompt is open.
	public static string PendingPrompt { get; internal set; }

	public static void promptForPictureFromAlbum(string name)
	{
		PendingPrompt = name ?? string.Empty;
	}

	// Copies a PNG or JPG into the gallery under the given title; false when there is no such file.
	public static bool saveImageToGallery(string pathToPhoto, string title)
	{
		if (!File.Exists(pathToPhoto)) return false;
		string album = Path.Combine(EngineHost.DataFolder, "album");
		Directory.CreateDirectory(album);
		File.Copy(pathToPhoto, Path.Combine(album, title + Path.GetExtension(pathToPhoto)), true);
		return true;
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
