using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace Cpp.Diagram.Rounded
{
	/// <summary>
	/// Turns a closed outline into a path whose corners are rounded by a radius. The outline's
	/// last point repeats its first.
	/// </summary>
	public class Corners
	{
		List<CornersItem> items = new List<CornersItem>();

		/// <summary>
		/// Each corner becomes a curve that starts and ends radius away from it along its two
		/// edges, and the edges between become lines. An edge shorter than two radii is shared
		/// out half to each corner.
		/// </summary>
		public Corners(PointF[] outline, int radius)
		{
			int n = outline.Length - 1;
			PointF[] ins = new PointF[n];
			PointF[] outs = new PointF[n];
			for (int i = 0; i < n; i++)
			{
				PointF corner = outline[i];
				PointF prev = outline[(i + n - 1) % n];
				PointF next = outline[i + 1];
				ins[i] = Toward(corner, prev, radius);
				outs[i] = Toward(corner, next, radius);
			}
			for (int i = 0; i < n; i++)
			{
				items.Add(new CornersArc(ins[i], outline[i], outs[i]));
				CornersLine line = new CornersLine(outs[i], ins[(i + 1) % n]);
				line.Visible = outs[i] != ins[(i + 1) % n];
				items.Add(line);
			}
		}

		private static PointF Toward(PointF from, PointF to, float distance)
		{
			float dx = to.X - from.X;
			float dy = to.Y - from.Y;
			float length = (float)Math.Sqrt(dx * dx + dy * dy);
			if (length == 0)
				return from;
			float d = Math.Min(distance, length / 2) / length;
			return new PointF(from.X + dx * d, from.Y + dy * d);
		}

		public void Execute(GraphicsPath path)
		{
			path.StartFigure();
			foreach (CornersItem item in items)
			{
				if (item.Visible)
				{
					item.addToPath(path);
				}
			}
			path.CloseFigure();
		}
	}
}
