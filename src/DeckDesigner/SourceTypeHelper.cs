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
		/// The property name is taken from the grid entry's ToString text, which is the internal
		/// type name followed by one character and then the label.
		/// </summary>
		public static TemplateImageList GetImageListForContext(ITypeDescriptorContext context)
		{
			// context.toString returns
			//  System.Windows.Forms.PropertyGridInternal.PropertyDescriptorGridEntry0

			TemplateDeck d = TemplateDeck.GetTemplateDeck();
			TemplateFace f = d.GetSelectedFace(TemplateConfiguration.GetCurrentFace());
			string sValue = context.ToString();
			string strip = "System.Windows.Forms.PropertyGridInternal.PropertyDescriptorGridEntry";
			string label = sValue.Substring( strip.Length + 1 );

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

		public static TemplateEnum GetEnumForContext(ITypeDescriptorContext context)
		{
			// context.toString returns
			//  System.Windows.Forms.PropertyGridInternal.PropertyDescriptorGridEntry0
			string sValue = context.ToString();
			string strip = "System.Windows.Forms.PropertyGridInternal.PropertyDescriptorGridEntry";
			string label = sValue.Substring( strip.Length + 1 );

			return GetTemplateEnum(label);
		}

		/// <summary>
		/// Searches face properties and all subtype properties; the last match wins, and the
		/// subtype scan repeats once for each face property, so a face with no properties finds
		/// nothing.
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
			}
			return found;
		}
	}
}
