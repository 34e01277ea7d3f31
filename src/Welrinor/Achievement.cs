using UnityEngine;

namespace Welrinor
{
	// One achievement: its texts, its pictures (unlocked and locked) and the url that names it on Facebook.
	public class Achievement
	{
		public string name;
		public string description;
		public Texture2D image;
		public Texture2D lockedImage;
		public string url;

		public Achievement(string name, string description, Texture2D image, Texture2D lockedImage, string url)
		{
			this.name = name;
			this.description = description;
			this.image = image;
			this.lockedImage = lockedImage;
			this.url = url;
		}
	}
}
