/*
 * A TemplateShape outlined by the given point array, kept by reference.
 */
using System.Drawing;

namespace DeckDesigner
{
    public class TemplatePolygon : TemplateShape
    {
        public Point[] Points;

        public TemplatePolygon(Point[] pts)
        {
            Points = pts;
        }
    }
}
