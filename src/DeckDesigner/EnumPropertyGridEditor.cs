/*
 * Tells the property grid not to draw a preview box for the value, so only the text is shown.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for EnumPropertyGridEditor.
	/// </summary>
	public class EnumPropertyGridEditor : UITypeEditor
	{
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
