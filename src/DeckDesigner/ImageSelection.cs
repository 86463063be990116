using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DeckDesigner
{
	/// <summary>
	/// Grid editor of an ImageChoice: opens the image list with the current image selected and,
	/// on OK, gives the image selected there.
	/// </summary>
	public class ImageSelection : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// The choice's iImage is one-based with 0 for none; its szImage is that image's name, or
		/// "None".
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			ImageChoice current = value as ImageChoice;
			Form form = ImageList.CreateForm(current != null ? current.iImage : 0);
			IWindowsFormsEditorService service = null;
			if (provider != null)
			{
				service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			}
			DialogResult result = service != null ? service.ShowDialog(form) : form.ShowDialog();
			if (result != DialogResult.OK)
			{
				return value;
			}

			ImageChoice choice = new ImageChoice();
			choice.iImage = ((ImageListForm)form).ImageList.Selected();
			if (choice.iImage > 0)
			{
				choice.szImage = ((ImageListItem)DesignerMain.TheImageList[choice.iImage - 1]).Text;
			}
			else
			{
				choice.szImage = "None";
			}
			return choice;
		}
	}
}
