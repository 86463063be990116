/*
 * Plain data holder for how a picture is placed on a card: source, source rectangle or crop
 * polygon, bounds, rotation, flip, transparency and stretching. Show is kept as text, defaulting
 * to "true".
 */
using System.Drawing;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for SourceTypes.
	/// </summary>
	public class TemplatePicture
	{
		public TemplatePicture()
		{
		}

		public string Source;
		public bool UseFrom = false;
		public bool UsePoly = false;
		public Rectangle From;
		public Point[] Crop;
		public Rectangle Bounds;
		public int Rotate = 0;
		public bool Flip = false;
		public bool OverCut = false;
		public string Show = "true";
		public float Transparency = 1.0f;
		public bool Stretch = false;
	}


}
