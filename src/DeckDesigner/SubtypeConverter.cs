/*
 * Offers the subtype names of the currently selected template face as an exclusive drop-down, in
 * the same order as the face's Subtypes list.
 */
using System;
using System.ComponentModel;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for SubtypeConverter.
	/// </summary>
	public class SubtypeConverter : StringConverter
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
			// The face is resolved on every call, so the list follows changes to the current face.
			TemplateDeck d = TemplateDeck.GetTemplateDeck();
			string face = TemplateConfiguration.GetCurrentFace();
			TemplateFace f = d.GetSelectedFace( face );

			string[] subtypes = new string[f.Subtypes.Count];

			for(int i = 0; i < f.Subtypes.Count; i++ )
			{
				subtypes[i] = f.Subtypes[i].Type;
			}
			return new
				TypeConverter.StandardValuesCollection(subtypes);
		}
	}
}
