using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for ImageListPropertyGridEditor.
	/// </summary>
	public class ImageListPropertyGridEditor : UITypeEditor
	{
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Draws the thumbnail for the property value, given either as an index into the list or as
		/// a key; an empty key falls back to the first image.
		/// </summary>
		public override void PaintValue(PaintValueEventArgs e)
		{
			// Mono's grid paints values without a context; the list is then the one holding the key.
			TemplateImageList list = e.Context != null ?
				SourceTypeHelper.GetImageListForContext(e.Context) : SourceTypeHelper.GetImageListForKey(e.Value as string);
				
			string val = "";
			if( e.Value is int && list != null )
			{
				val = list.Images.GetKeyAt((int)e.Value);
			}
			else
			{
				val = e.Value as string;
			}

			if( val == "" && list != null)
			{
				val = list.Images.GetKeyAt(0);
			}
				
			// Now, we have a string to figure out which ImageListItem we're talking about.
			if( list != null )
			{
				// The key must exist in the list, otherwise the indexer gives default(V).
				Image img = list.Images[val].Image;
			
				Rectangle r = e.Bounds;
				e.Graphics.DrawImage(img, r);
			}
		}
	}
}
