using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cpp.Diagram.Rounded
{
	/// <summary>
	/// A straight edge between two rounded corners.
	/// </summary>
	internal class CornersLine : CornersItem
	{
		PointF start;
		PointF end;

		public CornersLine(PointF start, PointF end)
		{
			this.start = start;
			this.end = end;
		}

		public override void addToPath(GraphicsPath path)
		{
			path.AddLine(start, end);
		}
	}
}
