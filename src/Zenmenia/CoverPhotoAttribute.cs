/*
 * Holds one cover photo slot: its index, sprite and path. The constructor sets only the index;
 * setAttribute fills all three, and resetAttribute clears the sprite and path but keeps the index.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class CoverPhotoAttribute
	{
		public PhotoIndex Index { get; private set; }
		public Sprite PhotoSprite { get; private set; }
		public string PhotoPath { get; private set; }

		public CoverPhotoAttribute(PhotoIndex pPhotoIndex)
		{
			Index = pPhotoIndex;
		}

		public void setAttribute(PhotoIndex pPhotoIndex, Sprite pPhotoSprite, string pPhotoPath)
		{
			Index = pPhotoIndex;
			PhotoSprite = pPhotoSprite;
			PhotoPath = pPhotoPath;
		}

		public void resetAttribute()
		{
			PhotoSprite = null;
			PhotoPath = null;
		}
	}
}
