namespace DeckDesigner
{
	/// <summary>
	/// Summary description for ImageChoice.
	/// </summary>
	public class ImageChoice
	{
		public ImageChoice()
		{
		}
		public int iImage;
		public string szImage;		
		/// <summary>
		/// Display text is the name then the number, e.g. "Orc (3)".
		/// </summary>
		public override string ToString()
		{
			return this.szImage + " (" + iImage + ")";
		}

		/// <summary>
		/// Two choices are equal when they name the same image, so that a grid can tell that a
		/// choice it set has taken.
		/// </summary>
		public override bool Equals(object obj)
		{
			ImageChoice other = obj as ImageChoice;
			return other != null && other.iImage == iImage && other.szImage == szImage;
		}

		public override int GetHashCode()
		{
			return iImage;
		}
	}
}
