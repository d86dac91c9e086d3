using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// One of the cover shoot photos: the sprite taken for it and where its image file was saved.
	/// </summary>
	public class CoverPhotoAttribute
	{
		public CoverPhotoAttribute(PhotoIndex pPhotoIndex)
		{
			mPhotoIndex = pPhotoIndex;
		}

		private PhotoIndex mPhotoIndex;
		public Sprite PhotoSprite { get; private set; }
		public string PhotoPath { get; private set; }

		public void setAttribute(PhotoIndex pPhotoIndex, Sprite pPhotoSprite, string pPhotoPath)
		{
			mPhotoIndex = pPhotoIndex;
			PhotoSprite = pPhotoSprite;
			PhotoPath = pPhotoPath;
		}

		/// <summary>
		/// Forgets the photo; the index stays.
		/// </summary>
		public void resetAttribute()
		{
			PhotoSprite = null;
			PhotoPath = null;
		}
	}
}
