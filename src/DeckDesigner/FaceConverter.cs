using System;
using System.ComponentModel;

namespace DeckDesigner
{
	/// <summary>
	/// Lists the face types of the selected template, in template order, as the dropdown of a
	/// card's Type.
	/// </summary>
	public class FaceConverter : StringConverter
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
			TemplateDeck d = TemplateDeck.GetTemplateDeck();

			string[] faces = new string[d.Faces.Count];

			for(int i = 0; i < d.Faces.Count; i++ )
			{
				faces[i] = d.Faces[i].Type;
			}
			return new
				TypeConverter.StandardValuesCollection(faces);
		}
	}
}
