using System.IO;
using strange.extensions.command.impl;

/// <summary>
/// Hands a photo file to the photo-album plug-in, which adds it to the device's gallery under the file's name.
/// </summary>
public class PhotoAlbumSaveImageCommand : Command
{
	[Inject]
	public string imagePath { get; set; }

	public override void Execute()
	{
		EtceteraAndroid.saveImageToGallery(imagePath, Path.GetFileNameWithoutExtension(imagePath));
	}
}
