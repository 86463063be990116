/*
 * Gives a string property a drop-down list. The choices come from the template enum whose name
 * matches the property's display name. Because the list is exclusive, the grid accepts only those
 * values.
 */
using System.ComponentModel;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for EnumChoiceConverter.
	/// </summary>
	public class EnumChoiceConverter : StringConverter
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
			// The enum is looked up again on every call, so the list follows the current face. The
			// choices are copied in their stored order.
			TemplateEnum e = SourceTypeHelper.GetEnumForContext(context);
			string[] text = new string[e.Choices.Count];
			
			for( int i = 0 ; i < e.Choices.Count ; i++ )
			{
				text[i] = e.Choices[i];
			}

			return new TypeConverter.StandardValuesCollection(text);
		}
	}
}
