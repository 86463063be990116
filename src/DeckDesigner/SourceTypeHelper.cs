using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for SourceTypeHelper.
	/// </summary>
	public class SourceTypeHelper
	{
		/// <summary>
		/// The property name is the grid entry's label, the display name of its descriptor.
		/// </summary>
		public static TemplateImageList GetImageListForContext(ITypeDescriptorContext context)
		{
			TemplateDeck d = TemplateDeck.GetTemplateDeck();
			TemplateFace f = d.GetSelectedFace(TemplateConfiguration.GetCurrentFace());
			string label = context.PropertyDescriptor.DisplayName;

			TemplateImageList found = null;
			foreach( TemplateProperty p in f.Properties )
			{
				if( p.Name == label )
				{
					found = p as TemplateImageList;
				}
			}

			// Damage properties are searched after the face, so a Damage property with the same
			// name wins; a name match that is not an image list gives null.
			foreach( TemplateProperty p in d.Damage.Properties )
			{
				if( p.Name == label )
				{
					found = p as TemplateImageList;
				}
			}
			return found;
		}

		/// <summary>
		/// The image list of the current face, or of the Damage face, that holds the key, or null.
		/// </summary>
		public static TemplateImageList GetImageListForKey(string key)
		{
			TemplateDeck d = TemplateDeck.GetTemplateDeck();
			TemplateFace f = d.GetSelectedFace(TemplateConfiguration.GetCurrentFace());
			List<TemplateProperty> properties = new List<TemplateProperty>(f.Properties);
			properties.AddRange(d.Damage.Properties);
			foreach( TemplateProperty p in properties )
			{
				TemplateImageList list = p as TemplateImageList;
				if( list != null && key != null && list.Images.ContainsKey(key) )
				{
					return list;
				}
			}
			return null;
		}

		public static TemplateEnum GetEnumForContext(ITypeDescriptorContext context)
		{
			string label = context.PropertyDescriptor.DisplayName;

			return GetTemplateEnum(label);
		}

		/// <summary>
		/// Searches face properties and then all subtype properties; the last match wins.
		/// </summary>
		public static TemplateEnum GetTemplateEnum(string label)
		{
			TemplateDeck d = TemplateDeck.GetTemplateDeck();
			TemplateFace f = d.GetSelectedFace(TemplateConfiguration.GetCurrentFace());

			TemplateEnum found = null;
			foreach( TemplateProperty p in f.Properties )
			{
				if( p.Name == label )
				{
					found = p as TemplateEnum;
				}
			}

			foreach( TemplateSubtype s in f.Subtypes )
			{
				foreach( TemplateProperty sp in s.Properties )
				{
					if( sp.Name == label )
					{
						found = sp as TemplateEnum;
					}
				}
			}
			return found;
		}
	}
}
