/*
 * Gives a string property a drop-down of image keys. The keys come from the template image list
 * whose name matches the property's display name, and the list is exclusive.
 */
using System.ComponentModel;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for ImageListConverter.
	/// </summary>
	public class ImageListConverter : StringConverter
	{
		public override bool
			GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool
			GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override TypeConverter.StandardValuesCollection
			GetStandardValues(ITypeDescriptorContext context)
		{			
			TemplateImageList list = SourceTypeHelper.GetImageListForContext(context);
			string[] imgKeys = new string[list.Images.Count];
			for( int i = 0 ; i < list.Images.Count ; i++ )
			{
				// GetKeyAt returns keys in insertion order, so the drop-down keeps the order in
				// which the images were added.
				imgKeys[i] = list.Images.GetKeyAt(i);
			}

			return new
				TypeConverter.StandardValuesCollection(imgKeys);
		}
	}
}
