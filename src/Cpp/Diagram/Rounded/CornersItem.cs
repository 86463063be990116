/*
 * Abstract base for figure parts that add themselves to a GraphicsPath; each carries a visibility
 * flag that starts true.
 */
using System.Drawing.Drawing2D;

namespace Cpp.Diagram.Rounded
{
	/// <summary>
	/// Summary description for CornersItem.
	/// </summary>
	internal abstract class CornersItem
	{
		bool visible;

		public abstract void addToPath (GraphicsPath path);

		public CornersItem()
		{
			visible = true;
		}

		public bool Visible 
		{
			get	{ return visible; }
			set { visible = value; }
		}
	}
}
