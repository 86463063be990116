using System.Drawing;

namespace DeckDesigner
{
    /// <summary>
    /// An abstract base type used to mark other classes as shape classes.
    /// </summary>
    public abstract class TemplateShape
    {
        /// <summary>
        /// Colours and Show are kept as strings; Show defaults to "true".
        /// </summary>
        public string Color = "Black";
        public string Border = "Black";
        public int Transparency = 0;
        public bool Fill = false;
        public bool Outline = false;

        public bool OverCut = false;
        public int Thickness = 1;

        public string Show = "true";
    }

    /// <summary>
    /// This class describes a polyrectangle which is a collection of rectangles.
    /// </summary>
    public class TemplatePolyRectangle : TemplateShape
    {
        /// <summary>
        /// The array is stored as passed, not copied, so later changes by the caller show through
        /// here.
        /// </summary>
        public Rectangle[] Rectangles;

		public TemplatePolyRectangle( Rectangle[] rects )
		{
			Rectangles = rects;
		}
    }
}
