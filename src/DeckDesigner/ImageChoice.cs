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
	}
}
