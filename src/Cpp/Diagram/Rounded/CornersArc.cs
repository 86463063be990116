using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cpp.Diagram.Rounded
{
	/// <summary>
	/// A rounded corner: a curve from a point on the incoming edge to a point on the outgoing edge,
	/// pulled toward the corner it replaces.
	/// </summary>
	internal class CornersArc : CornersItem
	{
		/// <summary>
		/// How far the control points lie toward the corner; this value makes a right-angled corner
		/// a quarter circle.
		/// </summary>
		const float Kappa = 0.5523f;
		PointF start;
		PointF corner;
		PointF end;

		public CornersArc(PointF start, PointF corner, PointF end)
		{
			this.start = start;
			this.corner = corner;
			this.end = end;
		}

		public override void addToPath(GraphicsPath path)
		{
			PointF c1 = new PointF(start.X + (corner.X - start.X) * Kappa, start.Y + (corner.Y - start.Y) * Kappa);
			PointF c2 = new PointF(end.X + (corner.X - end.X) * Kappa, end.Y + (corner.Y - end.Y) * Kappa);
			path.AddBezier(start, c1, c2, end);
		}
	}
}
